/*
 * Shows a tutorial confirmation popup on entry. When the popup is dismissed, the callback from
 * SetConfirmCallback receives true only if the dismissed popup is a TutorialConfirmPopup whose
 * Confirmation is true, and the state then ends.
 */
using System;
using Core.Common.Objects.Animations.Popups;
using Core.Data.GameEvents;
using Core.Interfaces.Core;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Heist.States;
using HeistCore.Popups;

namespace HeistCore.States.Heist
{
    /// <inheritdoc cref="ITutorialConfirmState" />
    public class TSConfirmTutorial : TutorialState, ITutorialConfirmState
    {
        private Action<bool> _ConfirmTutorialCallback;
        private TutorialConfirmPopup _Popup;

        /// <inheritdoc />
        public void SetConfirmCallback( Action<bool> confirmTutorial ) => _ConfirmTutorialCallback = confirmTutorial;

        /// <inheritdoc />
        public TSConfirmTutorial() : base( "TSCoreConfirmTutorial" )
        {
        }

        /// <inheritdoc />
        protected override void OnEnter()
        {
            _Popup = PopupController.Instance.Create<TutorialConfirmPopup>();
            _Popup.StartAnimatingIn(false);
            _Popup.Visible = true;

            _Popup.OnDimissed += ( s ) =>
            {
                // The pattern match yields false for any other popup type, so the callback always
                // gets a definite answer before EndState is set.
                _ConfirmTutorialCallback( s is TutorialConfirmPopup p && p.Confirmation );
                EndState = true;
            };
        }

        /// <inheritdoc />
        protected override void OnExit()
        {
        }
    }
}
