/*
 * Connects the tram heist to the shared heist flow: it hands back the state objects for intro,
 * tutorial, confirm, play and end, and owns the scenes, model and stage list. Load must come after
 * SetMediator, since it reaches the content and UI services through the mediator, then builds the
 * four scenes with the first one showing. ServerReceived builds the model and the two stages;
 * GetCurrentStage and StageCompleted then walk that list, and Dispose releases stages, scenes and
 * loaded content.
 */
using System.Collections.Generic;
using Core.Common.Attributes.Heist;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Server;
using HF08.Scenes;
using HF08.Stage1;
using HF08.Stage2;
using HeistCore;
using HeistCore.Data;
using HeistCore.States.Heist;
using Kraken.Core.Layout;

namespace HF08
{
    [Scenario("T03", "Vienna", "HF08", "Tram", new[]{   "Content/XML/XHF08UI.pack", "XHF08UI",
                                                "Content/Graphics/HF08.pack", "HF08",
                                                "Content/Audio/AHF08.pack", "AHF08",
                                                "Content/XML/XHF08.pack", "XHF08"})]
    public class HF08Scenario : IHeistScenario<HF08Model>
    {
        // Position in Stages; GetCurrentStage returns null once it reaches Stages.Count, which
        // ends the stage sequence.
        private int _StageIndex;
        private IMediator _Mediator;

        public TownHeistData HeistData { get; private set; }
        public IDictionary<string, Scene> ActiveScenes { get; private set; }
        public IList<IHeistStage> Stages { get; private set; }
        public HF08Model Model { get; private set; }

        public IHeistIntroState GetHeistIntroState()
        {
            return new HF08IntroState();
        }

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // Reads the model, so this is only valid after ServerReceived; returns null when the
            // tutorial is switched off.
            if (!Model.TutorialActive)
                return null;

            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState()
        {
            return new HSPlayStageTutorials(HeistData.ID);
        }

        public ITutorialState GetConfirmRealPlayAfterTutorialState()
        {
            return new Stage2.Tutorials.TS08Reset();
        }

        public IHeistConfirmState GetHeistConfirmState()
        {
            return new HSConfirm(_Mediator, HeistData);
        }

        public IHeistStagePlayState GetHeistPlayState()
        {
            return new HSPlayStage("HF08PlayHeist");
        }

        public IHeistEndState GetHeistEndState()
        {
            return new HSEnd("HF08");
        }

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            HeistCore.HeistAnchor.SetResolutionOffset(-360f);
            HeistData = heistData;

            this.LoadHeist(_Mediator.GetService<IServer>().Content);

            // Setup GUI 
            var ui = _Mediator.GetService<IHeistUI>();
            ui.Create("HF08UI");

            // Keyed by scene name; TS08Reset resets every value implementing IResettable and
            // Dispose disposes all of them.
            ActiveScenes = new Dictionary<string, Scene>
            {
                {"HF08Scene1", new HF08Scene1()},
                {"HF08Scene2", new HF08Scene2()},
                {"HF08Scene3", new HF08Scene3()},
                {"HF08TutorialScene", new HF08TutorialScene()},
            };

            // Ensure the default scene is visible
            ActiveScenes["HF08Scene1"].Visible = true;

            ui.SetConfiguration("HF08UIConfig-Initial");
        }

        public void AwaitingServerData()
        {
        }

        public void ServerReceived(HeistPlayData data)
        {
            // A new model for each server response, so the tier indexes and CurrentWin start from
            // zero each play.
            Model = new HF08Model();
            Model.ParseData(data.ModelData, data.MaxWin);

            //Provide the stages
            Stages = new IHeistStage[]
            {
                new HF08Stage1(Model),
                new HF08Stage2(Model),
            };

            // Set defaults
            _Mediator.GetService<IHeistUI>().Get<IHFUICashMeter>().SetCash(0,Model.MaxWin);
        }

        public IHeistStage GetCurrentStage()
        {
            return _StageIndex < Stages.Count ? Stages[_StageIndex] : null;
        }

        public void StageCompleted(IHeistStage stage)
        {
            //Fail condition check
            if (stage is HF08Stage1 && Model.WheelBreakFailed)
                _StageIndex = 2;

            _StageIndex++;
        }

        public void Dispose()
        {
            // Stages is only built in ServerReceived, so it may still be null here; ActiveScenes
            // has no such check and relies on Load having run.
            if (Stages != null)
            {
                foreach (var stage in Stages)
                    stage.Dispose();
            }
            
            foreach (var scene in ActiveScenes.Values)
                scene.Dispose();
            ActiveScenes.Clear();

            // Unload all packs that were loaded
            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
