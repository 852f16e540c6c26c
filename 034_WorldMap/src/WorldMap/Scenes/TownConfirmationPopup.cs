/*
 * Shows a popup asking the player to confirm entering a town, whose text and background fade are
 * set through SetTown and SetMediator. Display and Dismiss each play an animator and are ignored
 * while _Animating is set, so a call made during either animation is dropped rather than queued.
 * The step to run afterwards is stored in _OnAnimationComplete and invoked when the active
 * animator calls OnAnimationComplete. The buttons stay disabled until the display animation
 * finishes, and dismissal listeners are told only after the dismiss animation ends.
 */
using System.Collections.Generic;
using Core.Common;
using Core.Common.Helper;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.GameStructure;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.WorldMap.Popup;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;

namespace WorldMap.Scenes
{
    public class TownConfirmationPopup : Scene, ITownConfirmationPopup, IPopupAnimatorListener
    {
        private readonly IPopupAnimator _DisplayAnimator;
        private readonly IPopupAnimator _DismissAnimator;
        private readonly ISoundEffect _DisplaySound;

        private bool _Animating;
        /// <summary>
        /// The continuation for the running animation: OnTransitionInComplete after display,
        /// OnDismissed after dismiss.
        /// </summary>
        private System.Action _OnAnimationComplete;

        private readonly List<IPopupDismissedListener> _DismissListeners = new List<IPopupDismissedListener>();
        private readonly List<IConfirmationListener> _ConfirmationListeners = new List<IConfirmationListener>();

        public TownConfirmationPopup() : base("TownConfirmationPopup")
        {
            GetObjectFromScene<Button>("TownConfirmButton").OnRelease += OnConfirm;
            GetObjectFromScene<Button>("TownCancelButton").OnRelease += OnCancel;

            _DisplaySound = this.Get<ISoundEffect>("TownConfirmSpawnSound");

            _DisplayAnimator = (IPopupAnimator)GetObjectFromScene("TownConfirmDisplayAnimator");
            // Both animators are initialised with the scene descriptor reference here, before any
            // Start call.
            _DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

            _DismissAnimator = (IPopupAnimator)GetObjectFromScene("TownConfirmDismissAnimator");
            _DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);
        }

        public void SetTown(TownData townData)
        {
            // The localised string is a format template, and the town name fills its {0}
            // placeholder.
            GetObjectFromScene<TextPrinter>("TownConfirmationText").Text =
                string.Format(LanguageManager.GetString("TownEnterConfirm"), townData.Name);
        }

        public void SetMediator(IMediator mediator)
        {
            IScreenDetails screenDetails = mediator.GetService<IScreenDetails>();
            Sprite s = GetObjectFromScene<Sprite>("TownConfirmBackgroundFade");
            // The fade sprite takes the Zw of the screen container bounds as its size.
            s.Size = screenDetails.ScreenContainer.Bounds.Zw;
        }


        public void Display()
        {
            if (_Animating)
            {
                return;
            }

            Visible = true;
            _Animating = true;

            _DisplaySound.Play();
            // The continuation is stored before the animator starts, so the completion callback
            // finds it.
            _OnAnimationComplete = OnTransitionInComplete;
            AnimateIn();
        }

        private void AnimateIn()
        {
            // Queued input is cleared and the buttons are disabled so nothing reaches the
            // confirmation listeners mid-animation.
            InputManager.ClearInput();
            EnableButtons(false);

            _DisplayAnimator.RegisterListener(this);
            _DisplayAnimator.Start();
        }

        public void OnAnimationStart()
        {
        }

        /// <summary>
        /// This callback is shared by both animators. It runs the stored step once and nulls it, so
        /// a repeated completion runs nothing.
        /// </summary>
        public void OnAnimationComplete()
        {
            _Animating = false;
            _OnAnimationComplete?.Invoke();
            _OnAnimationComplete = null;
        }

        private void OnTransitionInComplete()
        {
            // The buttons become pressable only at this point, after the display animation ends.
            _DisplayAnimator.DeregisterListener(this);
            EnableButtons(true);
        }

        private void OnConfirm(ClickableObject button)
        {
            // Confirm and cancel only notify listeners and never hide the popup, so a listener
            // must call Dismiss to close it.
            foreach (IConfirmationListener listener in _ConfirmationListeners)
            {
                listener.OnConfirm();
            }
        }

        private void OnCancel(ClickableObject button)
        {
            foreach (IConfirmationListener listener in _ConfirmationListeners)
            {
                listener.OnDecline();
            }
        }


        public void Dismiss()
        {
            if (_Animating)
            {
                return;
            }

            _Animating = true;
            InputManager.ClearInput();
            EnableButtons(false);
            _OnAnimationComplete = OnDismissed;
            AnimateOut();
        }

        private void AnimateOut()
        {
            // The display animator is stopped first so it cannot keep animating alongside the
            // dismiss animation.
            _DisplayAnimator.Stop();
            _DismissAnimator.RegisterListener(this);
            _DismissAnimator.Start();
        }

        private void OnDismissed()
        {
            _DismissAnimator.DeregisterListener(this);
            // Listeners are notified over a copy, so one can deregister during its callback
            // without breaking the loop.
            foreach (IPopupDismissedListener listener in _DismissListeners.ToArray())
            {
                listener.OnPopupDismissed(this);
            }
        }


        /// <summary>
        /// Nothing happens per frame; all motion comes from the animators.
        /// </summary>
        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }

        public void RegisterListener(IPopupDismissedListener listener)
        {
            // Duplicate registrations are skipped, so each listener is notified once per event.
            if (!_DismissListeners.Contains(listener))
            {
                _DismissListeners.Add(listener);
            }
        }


        public void DeregisterListener(IPopupDismissedListener listener)
        {
            if (_DismissListeners.Contains(listener))
            {
                _DismissListeners.Remove(listener);
            }
        }

        public void RegisterListener(IConfirmationListener listener)
        {
            if (!_ConfirmationListeners.Contains(listener))
            {
                _ConfirmationListeners.Add(listener);
            }
        }

        public void DeregisterListener(IConfirmationListener listener)
        {
            if (_ConfirmationListeners.Contains(listener))
            {
                _ConfirmationListeners.Remove(listener);
            }
        }

    }
}
