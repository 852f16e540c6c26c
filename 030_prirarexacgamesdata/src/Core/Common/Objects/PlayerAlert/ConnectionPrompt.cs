/*
 * Shows a dismissable connection popup. Display enables the IPressHandler and plays the display
 * animator, and the dismiss button is only enabled once that animation reports completion.
 * Releasing the button or calling Dismiss plays the dismiss animator, then disables the press
 * handler and tells each registered IPopupDismissedListener. Both animators report back through
 * OnAnimationComplete, which runs whatever one-shot step is stored in _OnAnimationComplete, so
 * each transition stores its step before it starts its animator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;

namespace Core.Common.Objects.PlayerAlert
{
    [ObjectTag(TAG)]
    public sealed class ConnectionPrompt : CustomObject, IPopup, IPopupAnimatorListener
    {
        #region Statics

        private const string TAG = "ConnectionPrompt";
        private const string CONNECTION_DISMISS_BUTTON = "ConnectionDismissButton";
        private const string CONNECTION_DISPLAY_ANIMATOR = "ConnectionDisplayAnimator";
        private const string CONNECTION_DISMISS_ANIMATOR = "ConnectionDismissAnimator";

        #endregion

        #region Fields/Properties

        /// <summary>
        /// Listeners told once the dismiss animation finishes; RegisterListener keeps each entry
        /// unique.
        /// </summary>
        private readonly List<IPopupDismissedListener> _DismissListeners = new List<IPopupDismissedListener>();

        private readonly IPopupAnimator _DisplayAnimator;

        private readonly Button _DismissButton;
        private readonly IPopupAnimator _DismissAnimator;

        /// <summary>
        /// Step to run when the current animation completes; Display or Dismiss sets it, and it is
        /// cleared after one use.
        /// </summary>
        private Action _OnAnimationComplete;

        #endregion

        /// <inheritdoc />
        public ConnectionPrompt(ParsedPackage package) : base(package, true, true)
        {
            _DismissButton = Get<Button>(CONNECTION_DISMISS_BUTTON);
            _DismissButton.OnRelease += OnDismissRelease;


            // Both animators get the same name-to-object map of this package's GameObjects;
            // ToDictionary throws if two objects share a name.
            var objectPool = GetAll<GameObject>().ToDictionary(s => s.Name, s => s);

            _DisplayAnimator = Get<IPopupAnimator>(CONNECTION_DISPLAY_ANIMATOR);
            _DisplayAnimator.Initialise(objectPool);

            _DismissAnimator = Get<IPopupAnimator>(CONNECTION_DISMISS_ANIMATOR);
            _DismissAnimator.Initialise(objectPool);
        }

        public void Display()
        {
            // Turned back on here because OnDismissed turns it off, so a prompt shown again after
            // a dismissal takes presses again.
            var toRestore = Get<IPressHandler>();
            toRestore.InputEnabled = true;

            // Stopping both animators first lets Display cut short a dismiss that is still
            // running.
            _DisplayAnimator.Stop();
            _DismissAnimator.Stop();

            Visible = true;
            _OnAnimationComplete = OnTransitionInComplete;

            AnimateIn();
        }

        private void AnimateIn()
        {
            InputManager.ClearInput();

            // The button stays disabled until OnTransitionInComplete, so it cannot be released
            // mid-animation.
            _DismissButton.InputEnabled = false;

            _DisplayAnimator.RegisterListener(this);
            _DisplayAnimator.Start();
        }

        public void OnAnimationComplete()
        {
            // The step is invoked before it is cleared, so it runs once; later completions with no
            // step stored do nothing.
            _OnAnimationComplete?.Invoke();
            _OnAnimationComplete = null;
        }

        private void OnTransitionInComplete()
        {
            _DisplayAnimator.DeregisterListener(this);

            _DismissButton.InputEnabled = true;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        private void OnDismissRelease(ClickableObject btn)
        {
            Dismiss();
        }

        public void Dismiss()
        {
            // Stops the intro as well, so a Dismiss during the display animation goes straight to
            // the outro, and the stored step below is replaced with OnDismissed.
            _DisplayAnimator.Stop();
            _DismissAnimator.Stop();
            InputManager.ClearInput();

            _DismissButton.InputEnabled = false;

            _OnAnimationComplete = OnDismissed;

            AnimateOut();
        }

        private void AnimateOut()
        {
            _DisplayAnimator.Stop();

            _DismissAnimator.RegisterListener(this);
            _DismissAnimator.Start();
        }

        private void OnDismissed()
        {
            _DismissAnimator.DeregisterListener(this);

            var toRestore = Get<IPressHandler>();
            toRestore.InputEnabled = false;

            // Iterates backwards so a listener can deregister itself inside OnPopupDismissed
            // without another listener being skipped.
            for (int i = _DismissListeners.Count - 1; i >= 0; --i)
                _DismissListeners[i].OnPopupDismissed(this);
        }

        public void RegisterListener(IPopupDismissedListener listener)
        {
            if (!_DismissListeners.Contains(listener))
                _DismissListeners.Add(listener);
        }

        public void DeregisterListener(IPopupDismissedListener listener)
        {
            if (_DismissListeners.Contains(listener))
                _DismissListeners.Remove(listener);
        }

        public void OnAnimationStart()
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _DismissListeners.Clear();
        }
    }
}
