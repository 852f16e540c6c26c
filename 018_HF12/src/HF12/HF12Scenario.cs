/*
 * Drives one heist from load to teardown. Load reads the mediator, so it must follow SetMediator;
 * it loads content, creates the UI and the seven scenes. ServerReceived then parses the play data
 * into a single model that all four stages share. The state factory methods give the heist flow
 * its intro, tutorial, confirm, play and end states, and several of them read Model or HeistData,
 * so they belong after the matching setup call. GetCurrentStage and StageCompleted walk
 * _StageIndex through Stages, skipping ahead when the model reports expired timers, and Dispose
 * releases the stages, the scenes and the content.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Server;
using HeistCore;
using HeistCore.Data;
using HeistCore.States.Heist;
using HF12.Scenes;
using HF12.Stage1;
using HF12.Stage2;
using HF12.Stage3;
using HF12.Stage4;
using Kraken.Core.Layout;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HF12
{
    [ScenarioAttribute("T04", "Monte Carlo", "HF12", "Casino", new string[] { @"Content/XML/XHF12UI.pack", "XHF12UI",
                                                                                @"Content/Graphics/HF12.pack", "HF12",
                                                                                @"Content/Audio/AHF12.pack", "AHF12",
                                                                                @"Content/XML/XHF12.pack","XHF12" })]
    public class HF12Scenario : IHeistScenario<HF12Model>
    {
        // Position in Stages; it starts at 0 and is only ever increased, by StageCompleted.
        int _StageIndex;
        IMediator _Mediator;

        public TownHeistData HeistData { get; private set; }
        public IDictionary<string, Scene> ActiveScenes { get; private set; }
        public IList<IHeistStage> Stages { get; private set; }
        public HF12Model Model { get; private set; }

        #region States

        public IHeistIntroState GetHeistIntroState() => new HF12IntroState();
        // Reads Model, so it is only valid after ServerReceived; it returns null when the model
        // has no tutorial active.
        public ITutorialConfirmState GetTutorialConfirmState() => Model.TutorialActive ? new TSConfirmTutorial() : null;
        public ITutorialState GetPlayTutorialState() => new HSPlayStageTutorials(HeistData.ID);
        public ITutorialState GetConfirmRealPlayAfterTutorialState() => null;
        public IHeistConfirmState GetHeistConfirmState() => new HSConfirm(_Mediator, HeistData);
        public IHeistStagePlayState GetHeistPlayState() => new HSPlayStage("HF12PlayHeist");
        public IHeistEndState GetHeistEndState() => new HSEnd("HF12");

        #endregion

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            HeistData = heistData;
            // TS12Reset applies the same offset again when the tutorial hands back to real play.
            HeistAnchor.SetResolutionOffset(-180);

            this.LoadHeist(_Mediator.GetService<IServer>().Content);

            // Create the UI
            var heistUI = _Mediator.GetService<IHeistUI>();
            heistUI.Create(nameof(HF12));

            // Create our scenes
            ActiveScenes = new Dictionary<string, Scene>
            {
                { nameof(HF12Scene1), new HF12Scene1() },
                { nameof(HF12Scene2), new HF12Scene2() },
                { nameof(HF12Scene3), new HF12Scene3() },
                { nameof(HF12Scene4), new HF12Scene4() },
                { nameof(HF12ValueCreatorScene), new HF12ValueCreatorScene() },
                { nameof(HF12TransitionScene), new HF12TransitionScene() },
                { nameof(HF12TutorialScene), new HF12TutorialScene() },
            };
            // Only the first stage's scene is switched on here; the others are left as
            // constructed.
            ActiveScenes[nameof(HF12Scene1)].Visible = true;

            // Setup the UI 
            heistUI.SetConfiguration("HF12UIConfig-Initial");
        }

        public void AwaitingServerData() { }

        public void ServerReceived(HeistPlayData data)
        {
            Model = new HF12Model();
            Model.ParseData(data.ModelData, data.MaxWin);

            // All four stages get the same Model instance, so whatever a stage writes into it is
            // seen by later stages and by StageCompleted.
            Stages = new IHeistStage[]
            {
                new Stage1.HF12Stage1(Model),
                new Stage2.HF12Stage2(Model),
                new Stage3.HF12Stage3(Model),
                new Stage4.HF12Stage4(Model)
            };
        }

        public IHeistStage GetCurrentStage()
        {
            // Returns null once the index passes the last stage, including after a jump past the
            // end.
            return (_StageIndex < Stages.Count) ? Stages[_StageIndex] : null;
        }

        public void StageCompleted(IHeistStage stage)
        {
            // The flags are checked on every completion, in this order. If Stage1's timer has
            // expired when index 0 completes, a zero win jumps to 4, which is past the end so
            // there is no current stage, and any other win jumps to 3, Stage4. If Stage2's timer
            // has expired when index 1 completes, the index also reaches 3.
            if (Model.Stage1TimeExpired)
            {
                var jumpAmount = (Model.CurrentWin == 0) ? 4 : 3;
                _StageIndex += jumpAmount;
            }
            else if (Model.Stage2TimeExpired)
            {
                _StageIndex += 2;
            }
            else
            {
                _StageIndex += 1;
            }
        }

        public void Dispose()
        {
            // Stages stays null until ServerReceived runs, hence the null-conditional.
            Stages?.ToList().ForEach(s => s.Dispose());

            foreach (var scene in ActiveScenes.Values)
            {
                scene.Dispose();
            }
            ActiveScenes.Clear();

            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
