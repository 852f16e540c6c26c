/*
 * Creates and shows the heist-complete popup on entry, filled with the stars won, the current win
 * and the heist name from the scenario. When the player dismisses it, the state ends and the
 * callback from SetEndHeistCallback runs, so that callback must be set before dismissal.
 */
using System;
using Core.Common.Objects.Animations.Popups;
using Core.Interfaces.Heist.States;
using HeistCore.Popups;

namespace HeistCore.States.Heist
{
    /// <inheritdoc cref="IHeistEndState" />
    public class HSEnd : HeistState, IHeistEndState
    {
        private HeistCompletePopup _Popup;
        private Action _EndHeistCallback;

        /// <inheritdoc />
        public HSEnd( string heistName ) : base( heistName )
        {
        }

        /// <inheritdoc />
        public void SetEndHeistCallback( Action callback ) => _EndHeistCallback = callback;

        /// <inheritdoc />
        protected override void OnEnter()
        {
            _Popup = PopupController.Instance.Create<HeistCompletePopup>();
            _Popup.OnDimissed += OnDimissed;
            _Popup.Visible = true;
            _Popup.SetData( Scenario.Model.GetStarsWon(), Scenario.Model.CurrentWin, Scenario.HeistName() );
            _Popup.StartAnimatingIn(false);
        }

        private void OnDimissed( BasePopup obj )
        {
            // EndState is set before the end-heist callback runs.
            EndState = true;
            _EndHeistCallback.Invoke();
        }
    }
}
