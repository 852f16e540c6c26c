/*
 * Shows the privacy and terms acceptance popup and tells registered listeners once it has animated
 * away. Display plays the show animation with buttons disabled, and enables them only when that
 * animation reports completion. Dismiss disables the buttons, stops the show animation and plays
 * the hide animation; when that ends, every dismissed-listener is notified. Both animators report
 * back through the same OnAnimationComplete, so the pending-callback field decides whether a
 * completion means "shown" or "dismissed". The privacy and terms buttons open fixed pages in the
 * external browser.
 */
#region usings

using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Audio;
using Core.Common.Helper;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Scenes;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;

#endregion

namespace LobbyCore.Startup
{
    /// <summary>
    /// Popup asking the player to accept the privacy policy and the terms and conditions.
    /// </summary>
    public sealed class GdprPopup : Scene, IGdprPopup, IPopupAnimatorListener
    {
        /// <summary>
        /// Listeners told when the hide animation finishes; RegisterListener keeps each listener in
        /// here at most once.
        /// </summary>
        private readonly List<IPopupDismissedListener> _Listeners = new List<IPopupDismissedListener>();
        private readonly IPopupAnimator                _DisplayAnimator;
        private readonly IPopupAnimator                _DismissAnimator;
        private readonly ISoundEffect                  _AppearSound;
        private readonly ISoundEffect                  _ButtonPressSound;
        private readonly ISoundEffect                  _AcceptButtonPressSound;

        public Button AcceptButton { get; }

        /// <summary>
        /// One-shot continuation run by the next animator completion and then cleared; Display sets
        /// it to OnTransitionInComplete and Dismiss sets it to OnDismissed.
        /// </summary>
        private Action _OnAnimationComplete;

        public GdprPopup() : base("GdprPopup", true, false)
        {
            // Only the privacy and terms buttons get handlers here; AcceptButton is exposed with
            // no handler attached in this class.
            AcceptButton = GetObjectFromScene<Button>("GdprAcceptButton");
            GetObjectFromScene<Button>("GdprPrivacyBtn").OnRelease += OnPrivacyReleased;
            GetObjectFromScene<Button>("GdprTermsBtn").OnRelease   += OnTermsReleased;

            _DisplayAnimator = this.Get<IPopupAnimator>("GdprDisplayAnimator");
            _DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);
            _DismissAnimator = this.Get<IPopupAnimator>("GdprDismissAnimator");
            _DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

            _AppearSound            = this.Get<ISoundEffect>($"{Name}-AppearSound");
            _ButtonPressSound       = this.Get<ISoundEffect>($"{Name}-ButtonPressSound");
            _AcceptButtonPressSound = this.Get<ISoundEffect>($"{Name}-AcceptButtonPressSound");

            // Buttons stay disabled until the show animation completes, so nothing can be pressed
            // on a hidden or half-shown popup.
            EnableButtons(false);
        }

        private void OnTermsReleased(ClickableObject btn)
        {
            _ButtonPressSound?.Play();
            PalGateway.ActivePal.OpenUrlInExternalBrowser(new Uri("https://legal.example/TnC.html"));
        }

        private void OnPrivacyReleased(ClickableObject obj)
        {
            _ButtonPressSound?.Play();
            PalGateway.ActivePal.OpenUrlInExternalBrowser(new Uri("https://legal.example/PP.html"));
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        #region IPopup

        /// <summary>
        /// A listener that is already registered is ignored, so OnPopupDismissed reaches it once
        /// per dismissal.
        /// </summary>
        public void RegisterListener(IPopupDismissedListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IPopupDismissedListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        /// <summary>
        /// The continuation is set before the animator starts, so a completion reported straight
        /// away still runs OnTransitionInComplete.
        /// </summary>
        public void Display()
        {
            Visible          = true;
            _OnAnimationComplete = OnTransitionInComplete;
            AnimateIn();
            _DisplayAnimator.Start();
        }

        /// <summary>
        /// Clearing input first stops a press buffered before the popup appeared from reaching the
        /// newly shown buttons.
        /// </summary>
        private void AnimateIn()
        {
            InputManager.ClearInput();
            EnableButtons(false);
            _DisplayAnimator.RegisterListener(this);
            _DisplayAnimator.Start();
            _AppearSound?.Play();
        }

        /// <summary>
        /// Deregistering here means later display-animator events no longer reach
        /// OnAnimationComplete.
        /// </summary>
        private void OnTransitionInComplete()
        {
            _DisplayAnimator.DeregisterListener(this);
            EnableButtons(true);
        }

        public void OnAnimationStart()
        {
        }

        /// <summary>
        /// The field is read before it is cleared, so the continuation runs once; a completion that
        /// arrives with nothing pending does nothing.
        /// </summary>
        public void OnAnimationComplete()
        {
            _OnAnimationComplete?.Invoke();
            _OnAnimationComplete = null;
        }

        /// <summary>
        /// Input is cleared and the buttons are disabled before the hide animation, so no further
        /// presses count while the popup animates away.
        /// </summary>
        public void Dismiss()
        {
            InputManager.ClearInput();
            EnableButtons(false);
            _OnAnimationComplete = OnDismissed;
            AnimateOut();
            _AcceptButtonPressSound?.Play(); 
        }

        /// <summary>
        /// The show animation is stopped first, so an early Dismiss cannot leave both animations
        /// running.
        /// </summary>
        private void AnimateOut()
        {
            _DisplayAnimator.Stop();
            _DismissAnimator.RegisterListener(this);
            _DismissAnimator.Start();
        }

        private void OnDismissed()
        {
            _DismissAnimator.DeregisterListener(this);

            // The loop runs over a copy, so a listener can deregister inside OnPopupDismissed
            // without changing the list being enumerated.
            foreach (var listener in _Listeners.ToArray())
            {
                listener.OnPopupDismissed(this);
            }
        }

        #endregion

        /// <summary>
        /// The popup is removed from both animators before the base scene is disposed, so neither
        /// can call back into a disposed popup.
        /// </summary>
        public override void Dispose()
        {
            _DisplayAnimator.DeregisterListener(this);
            _DismissAnimator.DeregisterListener(this);

            base.Dispose();
        }
    }
}
