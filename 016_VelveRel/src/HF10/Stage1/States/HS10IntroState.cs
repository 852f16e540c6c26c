/*
 * A heist intro step that fires the callback given to SetIntroCompleteCallback as soon as it is
 * entered, then ends at once.
 */
using System;
using Core.Interfaces.Heist.States;
using HeistCore.States;

namespace HF10.Stage1.States
{
	public class HS10IntroState : HeistState, IHeistIntroState
	{
		private Action _IntroComplete;

		public HS10IntroState()
			: base("HS10IntroState")
		{
		}

		public void SetIntroCompleteCallback(Action introComplete)
		{
			_IntroComplete = introComplete;
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			// The callback must be set before the state is entered.
			_IntroComplete.Invoke();
			EndState = true;
		}
	}
}
