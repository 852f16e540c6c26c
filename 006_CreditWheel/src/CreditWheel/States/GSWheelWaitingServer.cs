/*
 * Runs the spin while the claim is made with the server. It fetches the user's credit, starts the
 * wheel spinning and claims a wheel free credit. On a failed claim it resets the wheel and
 * transitions out. On success it waits for the slot's credit update when a slot instance is live.
 * It then records the winnings, passes the new timer and progression to the service, and moves to
 * GSWheelWaitingSpin. While the wheel turns, each segment change updates the multiplier box.
 */
using System;
using Core.Interfaces;
using Core.Common.Helper;
using Core.Data.GameEvents;
using Core.Data.Server;
using Core.Data.Server.Enums;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.Responses;
using Core.Data.Server.User;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.Server;
using Core.Interfaces.Slots;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Services;
using Kraken.Core.Language;
using Core.Interfaces.Slots.Messengers;

namespace CreditWheel.States
{
    public sealed class GSWheelWaitingServer : BaseState, IWheelListener, ICompletionListener
	{
		private readonly IMediator _Mediator;
        private UserCreditData _UserCreditData;

        private ICreditWheelScene _WheelScene;
        private string _AdvanceText;

        /// <summary>
        /// Set in OnEnter from the service's current model. It supplies the segment table read by
        /// OnSegmentChange and receives the winnings.
        /// </summary>
        public ICreditWheelModel _CurrentModel;

		public GSWheelWaitingServer( IMediator mediator ) : base( "GSWheelWaitingServer" )
		{
			_Mediator = mediator;
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			_AdvanceText = LanguageManager.GetString("WheelAdvance");
			_WheelScene = _Mediator.GetService<ICreditWheelService>().WheelScene;
			_CurrentModel = _Mediator.GetService<ICreditWheelService>().CurrentModel;
			
            _Mediator.GetService<IServer>().User.GetUserCredit( s =>
            {
                _UserCreditData = s;
            	// The spin starts before the claim request, so the wheel is already turning while
            	// the reply is pending.
            	_WheelScene.CreditWheel.StartSpin();
            	_Mediator.GetService<IServer>().Economy.ClaimFreeCredit( OnFreeCreditClaimed, FreeCreditType.WHEEL );
            	
                // Segment events are only wired up after the credit reply. OnExit removes this
                // listener.
                _WheelScene.CreditWheel.RegisterListener( this );
            }, true );
        }

		private void OnFreeCreditClaimed( FreeCreditClaimData response )
		{
			if ( !response.Success )
			{
				// A failed claim skips the winnings steps entirely. The reset wheel is dismissed
				// and the run ends through GSWheelTransitionOut.
				EndState = true;
				_Mediator.GetService<ICreditWheelService>().WheelScene.Reset();
                SetNextGameState( new GSWheelTransitionOut( _Mediator ) );

				return;
			}

			if ( _Mediator.IsServiceAlive<ISlotInstance>() )
			{
				// With a slot running, the slot's credit display is updated first, and SetData
				// runs in that update's callback.
				_Mediator.GetService<ISlotMessenger>().UpdateSlotCredit( false, () => SetData( response ) );
			}
			else
			{
				SetData( response );
			}
			
			// The event is triggered on every successful claim, and it can fire before SetData
			// when SetData waits on the slot update.
			_Mediator.GetService<IPlayerEventService>().TriggerEvent( PlayerEvent.Type.FREE_CREDIT_CLAIMED );
		}

		private void SetData( FreeCreditClaimData response )
		{
			_Mediator.GetService<IServer>().User.GetUserCredit( s =>
			{
			}, true);

			// The model turns the server's multiplier into the winnings that GSWheelAnimatingWin
			// later reads as TotalWon.
			_CurrentModel.SetWinnings( response.Multiplier );
			
			ICreditWheelService service = _Mediator.GetService<ICreditWheelService>();
			// The service is still animating here, so these calls only store the new timer and
			// progression without reconfiguring the wheel mid-spin.
			service.UpdateFreeCreditTimer( response.FreeCreditTimer );
			service.UpdateUserProgression( response.UserProgression );

			EndState = true;
			SetNextGameState( new GSWheelWaitingSpin( _Mediator ) );
		}

		protected override void OnExit()
		{
			base.OnExit();
			
            _WheelScene.CreditWheel.DeregisterListener( this );
		}

		public void OnComplete()
		{
		}

		public void OnSegmentChange( int ringIndex, int segmentIndex )
		{
			// The indices come from the wheel, as ring then segment, and select the matching entry
			// in the model's segment table.
			WheelSegmentData data = _CurrentModel.SegmentData[ringIndex][segmentIndex];
			// An ARROW segment shows the localized advance text. Any other segment shows its
			// amount with an X prefix, so an amount of 5 appears as "X5".
			_WheelScene.MultiplierBox.SetValueText( data.SegmentType == WheelSegmentType.ARROW ? _AdvanceText : $"X{data.Amount}" );
		}
	}
}
