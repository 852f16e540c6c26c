/*
 * Connects the shop heist to the shared heist framework. It hands out the state objects for the
 * intro, tutorial, confirm, play and end phases, loads content and scenes, and builds the model
 * and stage list once the server responds. Calls must come in order: SetMediator before Load,
 * because Load, GetHeistConfirmState and Dispose use _Mediator. ServerReceived must come before
 * GetCurrentStage or GetTutorialConfirmState, because those read Stages and Model. StageCompleted
 * moves an index forward, and GetCurrentStage returns null once the index passes the last stage.
 * Dispose releases the stages and scenes and unloads the heist's content.
 */
using System.Collections.Generic;
using Core.Common.Attributes.Heist;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Server;
using HeistCore;
using HeistCore.Data;
using HeistCore.States.Heist;
using HF10.Scenes;
using HF10.Stage1;
using HF10.Stage1.States;
using Kraken.Core.Layout;

namespace HF10
{
    [ScenarioAttribute("T04", "Monte Carlo", "HF10", "Shop", 
        "Content/XML/XHF10UI.pack", "XHF10UI",
        "Content/Graphics/HF10.pack", "HF10", 
        "Content/Audio/AHF10.pack", "AHF10",
        "Content/XML/XHF10.pack", "XHF10")]
    public class HF10Scenario
        : IHeistScenario<HF10Model>
    {
        public TownHeistData HeistData { get; private set; }

        public IDictionary<string, Scene> ActiveScenes { get; private set; }
        public IList<IHeistStage> Stages { get; private set; }

        public HF10Model Model { get; private set; }

        public IHeistIntroState GetHeistIntroState()
        {
            return new HS10IntroState();
        }

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // Model must already exist, so this only works after ServerReceived; when the model's
            // tutorial flag is off, no tutorial confirmation state is offered.
            if (!Model.TutorialActive)
                return null;

            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState()
        {
            // The tutorial play state is keyed by the ID of the heist data passed to Load.
            return new HSPlayStageTutorials(HeistData.ID);
        }

        public ITutorialState GetConfirmRealPlayAfterTutorialState()
        {
            // Always null: this heist has no confirmation step between the tutorial and real play.
            return null;
        }

        public IHeistConfirmState GetHeistConfirmState()
        {
            // Needs the mediator set by SetMediator and the heist data set by Load.
            return new HSConfirm(_Mediator, HeistData);
        }

        public IHeistStagePlayState GetHeistPlayState()
        {
            return new HSPlayStage("HF10PlayHeist");
        }

        public IHeistEndState GetHeistEndState()
        {
            return new HSEnd("HF10");
        }

        /// <summary>
        /// Index into Stages; it starts at 0 and only StageCompleted changes it.
        /// </summary>
        private int _StageIndex;

        private IMediator _Mediator;

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            HeistAnchor.SetResolutionOffset(-210f);

            HeistData = heistData;

            // Content is loaded through the server service's content and unloaded through the same
            // source in Dispose.
            this.LoadHeist(_Mediator.GetService<IServer>().Content);

            var ui = _Mediator.GetService<IHeistUI>();
            ui.Create("HF10UI");

            // Both scenes are created here, but only the main scene is made visible; the tutorial
            // scene stays hidden.
            ActiveScenes = new Dictionary<string, Scene>
            {
                { "HF10Scene1", new HF10Scene1() },
                {"HF10TutorialScene", new HF10TutorialScene()}
            };

            ActiveScenes["HF10Scene1"].Visible = true;

            ui.SetConfiguration("HF10UIConfig-Initial");
        }

        public void AwaitingServerData()
        {
        }

        public void ServerReceived(Core.Data.Server.Responses.HeistPlayData data)
        {
            // Each server response replaces the model and builds a new one-stage list around it.
            Model = new HF10Model();
            Model.ParseData(data.ModelData, data.MaxWin);

            Stages = new IHeistStage[] 
            {
                new HF10Stage1(Model) 
            };

            var ui = _Mediator.GetService<IHeistUI>();
            var cashMeter = ui.Get<IHFUICashMeter>();
            // The cash meter starts at zero with the server's maximum win as its full value.
            cashMeter.SetCash(0, Model.MaxWin);
        }

        public IHeistStage GetCurrentStage()
        {
            // Reads Stages, so ServerReceived must have run; with the single stage, one
            // StageCompleted call makes this return null.
            if (_StageIndex < Stages.Count)
            {
                return Stages[_StageIndex];
            }

            return null;
        }

        public void StageCompleted(IHeistStage stage)
        {
            // The stage argument is ignored; completion only moves the index forward by one.
            _StageIndex++;
        }

        public void Dispose()
        {
            // Stages stays null if no server data arrived, so the stage loop is guarded.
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
            // The dictionary is emptied after its scenes are disposed, so a later Dispose call
            // does not reach them again.
            ActiveScenes.Clear();

            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
