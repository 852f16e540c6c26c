/*
 * Connects the hotel heist to the shared heist framework. The attribute names its content packs,
 * and the class supplies the intro, tutorial, confirm, play and end states. SetMediator must run
 * before Load, which loads content, creates the head UI and builds the main and tutorial scenes.
 * ServerReceived then builds the model and the single stage from the server payload and seeds the
 * attempts bar and cash meter. Progress moves through Stages via GetCurrentStage and
 * StageCompleted, and Dispose releases the stages, the scenes and the content.
 */
using System.Collections.Generic;
using Core.Common.Attributes.Heist;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Server;
using Core.Interfaces.UI;
using HF05.Scenes;
using HF05.Stage1.Tutorials;
using HeistCore;
using HeistCore.Data;
using HeistCore.Popups;
using HeistCore.States.Heist;
using Kraken.Core;
using Kraken.Core.Layout;
using Core.Data.Server.Responses;

namespace HF05
{
	[Scenario("T02",
		"Dublin",
		"HF05",
		"Hotel",
		"Content/XML/XHF05UI.pack", "XHF05UI",
		"Content/Graphics/HF05.pack", "HF05",
		"Content/Audio/AHF05.pack", "AHF05",
		"Content/XML/XHF05.pack", "XHF05"
	)]
	public class HF05Scenario : IHeistScenario<HF05Model>
	{
		/// <summary>
		/// Index into Stages, incremented by StageCompleted.
		/// </summary>
		private int _StageIndex;
		private IMediator _Mediator;

		public TownHeistData HeistData { get; private set; }

		public IDictionary<string, Scene> ActiveScenes { get; private set; }

		public IList<IHeistStage> Stages { get; private set; }

		public HF05Model Model { get; private set; }

		public IHeistIntroState GetHeistIntroState()
		{
			return new HF05IntroState();
		}

		public ITutorialConfirmState GetTutorialConfirmState()
		{
			// Dereferences Model, so this needs ServerReceived to have run. It returns null when
			// the tutorial flag is off.
			if (!Model.TutorialActive)
			{
				return null;
			}
			return new TSConfirmTutorial();
		}

		public ITutorialState GetPlayTutorialState()
		{
			return new HSPlayStageTutorials(HeistData.ID);
		}

		public ITutorialState GetConfirmRealPlayAfterTutorialState()
		{
			return new TS05Reset();
		}

		public IHeistConfirmState GetHeistConfirmState()
		{
			return new HSConfirm(_Mediator, HeistData);
		}

		public IHeistStagePlayState GetHeistPlayState()
		{
			return new HSPlayStage("HF05PlayHeist");
		}

		public IHeistEndState GetHeistEndState()
		{
			return new HSEnd("HF05");
		}

		public void SetMediator(IMediator mediator)
		{
			_Mediator = mediator;
		}

		public void Load(TownHeistData heistData)
		{
			HeistAnchor.SetResolutionOffset(-100f);
			HeistData = heistData;

			var content = _Mediator.GetService<IServer>().Content;
			this.LoadHeist(content);

			var headMeter = _Mediator.GetService<IHeistUI>();
			headMeter.Create("HF05UI");

			ActiveScenes = new Dictionary<string, Scene>
			{
				{"HF05Scene", new HF05Scene()},
				{"HF05TutorialScene", new HF05TutorialScene()}
			};

			// Only the main scene starts visible; the tutorial scene is shown by the first
			// tutorial step.
			ActiveScenes["HF05Scene"].Visible = true;
			headMeter.SetConfiguration("HF05UIConfig-Initial");
		}

		public void AwaitingServerData()
		{ }

		public void ServerReceived(HeistPlayData data)
		{
			Model = new HF05Model();
			Model.ParseData(data.ModelData, data.MaxWin);
			// The stage's state list grows with Model.MaxAttempts, so the model must be parsed
			// before the stage is built.
			Stages = new IHeistStage[]
			{
				new Stage1.HF05Stage1(Model),
			};

			var headUi = _Mediator.GetService<IHeistUI>();
			// Shows the remaining attempts, which is the full count at this point.
			headUi.Get<IHFUIAttemptsBar>().SetAttempts(Model.MaxAttempts - Model.CurrentAttempts, Model.MaxAttempts);
			headUi.Get<IHFUICashMeter>().SetCash(0, Model.MaxWin);
		}

		public IHeistStage GetCurrentStage()
		{
			// Returns null once every stage has completed.
			return _StageIndex >= Stages.Count ? null : Stages[_StageIndex];
		}

		public void StageCompleted(IHeistStage stage)
		{
			_StageIndex++;
		}

		public void Dispose()
		{
			// Stages stays null if server data never arrived. ActiveScenes has no such guard, so
			// Dispose expects Load to have run.
			if (Stages != null)
			{
				foreach (var stage in Stages)
				{
					stage.Dispose();
				}
			}

			foreach (var scene in ActiveScenes.Values)
			{
				scene.Dispose();
			}
			ActiveScenes.Clear();

			this.UnloadHeist(_Mediator.GetService<IServer>().Content);
		}
	}
}
