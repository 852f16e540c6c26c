/*
 * Ends a wheel run. It calls Start on the already visible scene, which takes the dismiss path.
 * When that transition completes, it tells the service the wheel is done and releases the input
 * lock set by GSWheelTransitionIn.
 */
using Core.Interfaces;
using Core.Interfaces.Transitions;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.Services;

namespace CreditWheel.States
{
	public sealed class GSWheelTransitionOut : BaseState, ITransitionListener
	{
		private readonly IMediator _Mediator;

		public GSWheelTransitionOut( IMediator mediator ) : base( "GSWheelTransitionOut" )
		{
			_Mediator = mediator;
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			
            ICreditWheelScene wheelScene = _Mediator.GetService<ICreditWheelService>().WheelScene;
            wheelScene.RegisterListener( this );
            // The scene is on screen at this point, so Start plays the exit animation instead of
            // the show.
            wheelScene.Start();
        }

		public void OnScreenCovered( ITransition transition )
		{
		}

		public void OnTransitionComplete( ITransition transition )
		{
            // The service is told first, so its completion callback runs before this state ends
            // and input is unlocked in OnExit.
            _Mediator.GetService<ICreditWheelService>().OnWheelComplete();

            EndState = true;
		}

		protected override void OnExit()
		{
			base.OnExit();
			
			_Mediator.GetService<ICreditWheelService>().WheelScene.DeregisterListener( this );
			
			InputManager.ToggleInputLock( false );
		}
	}
}
