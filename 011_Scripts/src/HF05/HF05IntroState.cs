/*
 * Plays the hotel scene's intro on entry, then marks the state finished and runs the callback
 * given to SetIntroCompleteCallback.
 */
using System;
using Core.Interfaces.Heist.States;
using HeistCore.States;
using HF05.Scenes;
using Kraken.Core;
using Kraken.Core.Layout;

namespace HF05
{
	public class HF05IntroState : HeistState, IHeistIntroState
	{
		private Action _IntroComplete;

		public HF05IntroState() : base("HF05IntroState")
		{}

		public void SetIntroCompleteCallback(Action introComplete)
		{
			_IntroComplete = introComplete;
		}

		protected override void OnEnter()
		{
			base.OnEnter();

			var scene = GetScene<HF05Scene>();
			scene.Intro(() =>
			{
				EndState = true;
				// The delegate is invoked without a null check, so SetIntroCompleteCallback must
				// be called before the intro finishes.
				_IntroComplete();
			});
		}
	}
}
