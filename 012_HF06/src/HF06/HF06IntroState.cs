/*
 * Runs the heist's opening state. On entry it sets the scene crate's capacity from the model's
 * bottle target and starts the scene intro. When the intro reports back, it ends the state and
 * calls the callback stored by SetIntroCompleteCallback, so that setter must run before the state
 * is entered.
 */
using Core.Common.Helper;
using Core.Data.Server.Responses;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Server;
using HeistCore.Data;
using HeistCore.Popups;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Utils;
using System;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Shelf;
using HF06.Stage1.Interfaces.Bonzo;
using Kraken.Core.GameLogic;
using HeistReaders.Heists;
using HeistCore;
using HF06.Stage1.Tutorials;
using Core.Common.Objects.Animations.Popups;
using HF06.Stage1.Tutorials.States;
using HF06.Stage1.States;
using Kraken.Core.Events;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Heist;
using Core.Interfaces.Core;
using HF06.Stage1.Interfaces;
using Core.Common.Objects.Audio;
using Core.Common.Audio;

namespace HF06
{
	public class HF06IntroState : HeistState, IHeistIntroState
	{
		private Action _IntroComplete;

		public HF06IntroState()
			: base("HF06IntroState")
		{
		}

		public void SetIntroCompleteCallback(Action introComplete)
		{
			_IntroComplete = introComplete;
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			HF06Scene scene = GetScene<HF06Scene>();
			ICrate crate = scene.Get<ICrate>();
			
			// BottlesToFind is replaced in ParseData with the count built from the server data;
			// the crate holds whichever value the model has at this point.
			crate.MaxBottles = GetModel<HF06Model>().BottlesToFind;

			scene.Intro(() =>
			{
				EndState = true;
				// The stored callback is called directly after EndState is raised, so it must have
				// been set beforehand.
				_IntroComplete();
			});
		}
	}
}
