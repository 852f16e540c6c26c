/*
 * Sets up and tears down the HF03 heist and walks it through its stages. SetMediator must come
 * first, since Load and Dispose fetch services through it. Load then loads content, creates the UI
 * and three named scenes, and AwaitingServerData and ServerReceived bracket the intro animation on
 * the plunger scene. ServerReceived builds the model from the server data and creates the two
 * stages, which GetCurrentStage and StageCompleted step through with a shared index.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Server;
using HeistCore;
using HeistCore.Data;
using HeistCore.Interfaces.WinDisplay;
using HeistCore.States.Heist;
using Kraken.Core;
using Kraken.Core.Layout;
using HF03.Scenes;
using HF03.Stage1;
using HF03.Stage2;

namespace HF03
{
    [Scenario("T01", "London", "HF03", "Bank",
        "Content/XML/XHF03UI.pack", "XHFUICore",
        "Content/Graphics/HF03.pack", "HF03",
        "Content/Audio/AHF03.pack", "AHF03",
        "Content/XML/XHF03.pack", "XHF03"
    )]
    public class HF03Scenario : IHeistScenario<HF03Model>
    {
        /// <summary>
        /// Position in Stages; GetCurrentStage returns null once it reaches Stages.Count.
        /// </summary>
        private int _StageIndex;
        private IMediator _Mediator;

        public IDictionary<string, Scene> ActiveScenes { get; private set; }
        public IList<IHeistStage> Stages { get; private set; }
        public HF03Model Model { get; private set; }
        public TownHeistData HeistData { get; private set; }

        public IHeistIntroState GetHeistIntroState() => null;
        /// <summary>
        /// Yields no confirm state when the model's tutorial flag is off; because this reads Model,
        /// it needs ServerReceived to have run.
        /// </summary>
        public ITutorialConfirmState GetTutorialConfirmState() => Model.TutorialActive == false ? null : new TSConfirmTutorial();
        public ITutorialState GetPlayTutorialState() => new HSPlayStageTutorials(HeistData.ID);
        public ITutorialState GetConfirmRealPlayAfterTutorialState() => new Stage2.Tutorials.TS03Reset();
        public IHeistConfirmState GetHeistConfirmState() => new HSConfirm(_Mediator, HeistData);
        public IHeistStagePlayState GetHeistPlayState() => new HSPlayStage("HF03PlayHeist");
        public IHeistEndState GetHeistEndState() => new HSEnd("HF03");

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            HeistAnchor.SetResolutionOffset(-100f);
            HeistData = heistData;

            this.LoadHeist(_Mediator.GetService<IServer>().Content);
            var ui = _Mediator.GetService<IHeistUI>();
            ui.Create("HF03UI");
            ActiveScenes = new Dictionary<string, Scene>
            {
                { "Plunger", new HF03Scene1() },
                { "Exploded", new HF03Scene2() },
                { "HF03Tutorial", new HF03TutorialScene() },
            };

            // Only the plunger scene is switched on here; the other two scenes are left as
            // constructed.
            ActiveScenes["Plunger"].Visible = true;
            ui.SetConfiguration("HF03UIConfig-Initial");
        }

        public void AwaitingServerData()
        {
            ((HF03Scene1)ActiveScenes["Plunger"]).StartIntroAnimation();
        }

        public void ServerReceived(Core.Data.Server.Responses.HeistPlayData data)
        {
            ((HF03Scene1)ActiveScenes["Plunger"]).StopIntroAnimation();

            Model = new HF03Model();
            Model.ParseData(data.ModelData, data.MaxWin);

            Stages = new List<IHeistStage>
            {
                new HF03Stage1(),
                new HF03Stage2()
            };
        }

        /// <summary>
        /// Needs Stages from ServerReceived. With two stages, index 0 gives HF03Stage1, index 1
        /// gives HF03Stage2, and 2 or more gives null.
        /// </summary>
        public IHeistStage GetCurrentStage()
        {
            if (_StageIndex < Stages.Count)
            {
                return Stages[_StageIndex];
            }
            return null;
        }

        public void StageCompleted(IHeistStage stage)
        {
            if (stage is HF03Stage1 && Model.PlungerFailed)
            {
                // Setting the index to 2, equal to the stage count, makes GetCurrentStage return
                // null, so a failed plunger skips HF03Stage2 entirely.
                _StageIndex = 2;
                return;
            }
            _StageIndex++;
        }

        public void Dispose()
        {
            // Stages stays null if ServerReceived never ran, hence the guard; ActiveScenes has no
            // guard, so Load must have run before Dispose.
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
