/*
 * Waits for the player to trigger a spin with the touch rotator. It enables the rotator and
 * listens to it, and on a trigger it hides the prompt and moves to GSWheelWaitingServer. On exit
 * it disables the rotator and stops listening.
 */
using Core.Interfaces;
using Core.Resources;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.Services;

namespace CreditWheel.States
{
	public sealed class GSWheelWaitingInput : BaseState, IWheelTriggerListener
	{
		private readonly IMediator _Mediator;
        private ICreditWheelScene _Scene;

		public GSWheelWaitingInput( IMediator mediator ) : base( "GSWheelWaitingInput" )
		{
			_Mediator = mediator;
        }

		protected override void OnEnter()
		{
			base.OnEnter();
            _Scene = _Mediator.GetService<ICreditWheelService>().WheelScene;
            // The scene's Start turns the rotator off when leaving, so this state turns it back on
            // for its own duration.
            _Scene.TouchRotator.SetEnabled( true );
            _Scene.TouchRotator.RegisterListener( this );
		}

		public void OnSpinTriggered()
		{
			// EndState is set before the next state is chosen, matching the order used by the
			// other wheel states.
			EndState = true;
            
			_Scene.WheelPrompt.HidePrompt();
			SetNextGameState( new GSWheelWaitingServer( _Mediator ) );
		}

		protected override void OnExit()
		{
			base.OnExit();
			
            // The rotator is disabled again so that touches after the trigger cannot start a
            // second spin.
            _Scene.TouchRotator.SetEnabled( false );
            _Scene.TouchRotator.DeregisterListener(this);
		}
	}
}
