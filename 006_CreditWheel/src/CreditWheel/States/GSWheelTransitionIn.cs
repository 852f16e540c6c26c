/*
 * Opens a wheel run. It clears and locks input, makes the wheel scene visible and starts its show
 * animation, and fills the bonus box with the model's base value. When the scene reports that the
 * transition is complete, it moves to GSWheelWaitingServer.
 */
using Core.Interfaces;
using Core.Interfaces.Transitions;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.Services;

namespace CreditWheel.States
{
	public sealed class GSWheelTransitionIn : BaseState, ITransitionListener
	{
		private readonly IMediator _Mediator;

		public GSWheelTransitionIn( IMediator mediator ) : base( "GSWheelTransitionIn" )
		{
			_Mediator = mediator;
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			InputManager.ClearInput();
			// The lock stays on for the whole run and is released in GSWheelTransitionOut.OnExit.
			InputManager.ToggleInputLock( true );
			
            ICreditWheelScene wheelScene = _Mediator.GetService<ICreditWheelService>().WheelScene;
            wheelScene.Visible = true;
            // The listener is registered before Start, so the completion notification cannot be
            // missed.
            wheelScene.RegisterListener( this );
            wheelScene.Start();
            // CurrentModel was built by StartWheel just before this state began, so BaseValue is
            // either the super or the standard multiplier.
            wheelScene.BonusBox.SetValueText( $"{_Mediator.GetService<ICreditWheelService>().CurrentModel.BaseValue}" );
        }

		public void OnScreenCovered( ITransition transition )
		{
		}

		public void OnTransitionComplete( ITransition transition )
		{
			EndState = true;
			SetNextGameState( new GSWheelWaitingServer( _Mediator ) );
		}
        
		protected override void OnExit()
		{
			base.OnExit();
			
			_Mediator.GetService<ICreditWheelService>().WheelScene.DeregisterListener( this );
		}
	}
}
