/*
 * Asks the server for the user's credit on entry, and only when that reply arrives builds a heist
 * confirmation popup filled with the heist data and the user's key count. Dismissing the popup
 * passes its Confirmation value to the callback given through SetConfirmCompleteCallback, so that
 * callback must be set before the player can dismiss it. _ResultReceived records whether the popup
 * was ever created, and OnExit uses it to decide whether the popup is disposed.
 */
using System;
using Core.Common.Objects.Animations.Popups;
using Core.Data.GameEvents;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Server;
using HeistCore.Popups;

namespace HeistCore.States.Heist
{
    /// <inheritdoc cref="IHeistConfirmState" />
    public class HSConfirm : HeistState, IHeistConfirmState
    {
        // Services
        private readonly IMediator _Mediator;

        // Member Data
        private readonly TownHeistData _HeistData;
        private HeistConfirmPopup _ConfirmationPopup;
        /// <summary>
        /// Set once the credit reply has arrived and the popup exists.
        /// </summary>
        private bool _ResultReceived;

        // External Facing
        private Action<bool> _OnHeistConfirmation;

        /// <inheritdoc />
        public HSConfirm( IMediator mediator, TownHeistData heistData ) : base( "HSConfirm" )
        {
            _Mediator = mediator;
            _HeistData = heistData;
        }

        /// <inheritdoc />
        public void SetConfirmCompleteCallback( Action<bool> confirmCallback ) => _OnHeistConfirmation = confirmCallback;

        /// <exclude />
        protected override void OnEnter() => _Mediator.GetService<IServer>().User.GetUserCredit( OnCreditReceived );

        /// <summary>
        /// Callback of GetUserCredit; the popup is built here rather than in OnEnter because it
        /// needs data.Keys.
        /// </summary>
        private void OnCreditReceived( UserCreditData data )
        {
            _ResultReceived = true;
            _ConfirmationPopup = PopupController.Instance.Create<HeistConfirmPopup>();
            _ConfirmationPopup.SetData( _HeistData, data.Keys );
            _ConfirmationPopup.OnDimissed += p => _OnHeistConfirmation.Invoke( ((HeistConfirmPopup) p).Confirmation );
            _ConfirmationPopup.StartAnimatingIn(false);
            _ConfirmationPopup.Visible = true;
        }

        /// <exclude />
        protected override void OnExit()
        {
            Dispose();
            // Exiting before the credit reply leaves _ConfirmationPopup null, so its disposal is
            // skipped.
            if ( !_ResultReceived ) return;
            _ConfirmationPopup.Dispose();
        }
    }
}
