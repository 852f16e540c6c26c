/*
 * Connects the Pit Stop heist to the heist framework. It supplies the intro, tutorial, confirm,
 * play and end states, loads content and scenes, builds the model and both stages once server data
 * arrives, and steps through the stages. The expected order is SetMediator, Load, then
 * ServerReceived; after that GetCurrentStage and StageCompleted drive play, and Dispose releases
 * the stages, scenes and content. Several members read Model or Stages, so they work only after
 * ServerReceived.
 */
namespace HF11
{
    using System;
    using System.Collections.Generic;
    using Core.Common.Attributes.Heist;
    using Core.Data.Server.Town;
    using Core.Interfaces;
    using Core.Interfaces.Heist;
    using Core.Interfaces.Heist.States;
    using Core.Interfaces.Heist.UI;
    using Core.Interfaces.Server;
    using Core.Interfaces.Transitions;
    using HF11.Scenes;
    using HF11.Stage1;
    using HF11.Stage2;
    using HeistCore;
    using HeistCore.Data;
    using HeistCore.Popups;
    using HeistCore.States;
    using HeistCore.States.Heist;
    using Kraken.Core.Layout;
    using HF11.Stage2.Tutorial;

    [Scenario("T04", "Monte Carlo", "HF11", "Pit Stop",
    "Content/XML/XHF11UI.pack", "XHF11UI",
    "Content/Graphics/HF11.pack", "HF11",
    "Content/Audio/AHF11.pack", "AHF11",
    "Content/XML/XHF11.pack", "XHF11")]
    public class HF11Scenario : IHeistScenario<HF11Model>
    {
        /// <summary>
        /// Index into Stages. It may pass the last index, which GetCurrentStage treats as the end
        /// of the heist.
        /// </summary>
        private int _StageIndex;

        private IMediator _Mediator;

        public TownHeistData HeistData { get; private set; }

        public IDictionary<string, Scene> ActiveScenes { get; private set; }

        public IList<IHeistStage> Stages { get; private set; }

        public HF11Model Model { get; private set; }

        /// <summary>
        /// Gets the Heist's IntroState.
        /// </summary>
        public IHeistIntroState GetHeistIntroState()
        {
            return new HF11IntroState();
        }

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // Reads Model, so it must be called after ServerReceived; returns null when the
            // tutorial is switched off.
            if (!this.Model.TutorialActive)
            {
                return null;
            }

            return new TSConfirmTutorial();
        }
        
        public ITutorialState GetPlayTutorialState()
        {
            return new HSPlayStageTutorials(this.HeistData.ID);
        }

        public ITutorialState GetConfirmRealPlayAfterTutorialState()
        {
            return new TS11ConfirmRealPlay();
        }

        public IHeistConfirmState GetHeistConfirmState()
        {
            return new HSConfirm(this._Mediator, this.HeistData);
        }
        
        public IHeistStagePlayState GetHeistPlayState()
        {
            return new HSPlayStage("HF11PlayHeist");
        }

        public IHeistEndState GetHeistEndState()
        {
            return new HSEnd("HF11");
        }

        public void SetMediator(IMediator mediator)
        {
            this._Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            // The resolution offset is set before any content, UI or scenes are loaded.
            HeistAnchor.SetResolutionOffset(-160);

            this.HeistData = heistData;

            // Content is loaded through the server service before the UI and scenes are created.
            this.LoadHeist(this._Mediator.GetService<IServer>().Content);

            var heistUI = this._Mediator.GetService<IHeistUI>();
            heistUI.Create("HF11UI");
            
            // Keys match the scene class names. Only the first scene starts visible; scene 2 is
            // shown later by the gear change state.
            this.ActiveScenes = new Dictionary<string, Scene>
            {
                {"HF11Scene1", new HF11Scene1()},
                {"HF11Scene2", new HF11Scene2()},
                {"HF11TutorialScene", new HF11TutorialScene()},
                {"HF11TransitionScene", new HF11TransitionScene()}
            };

            this.ActiveScenes["HF11Scene1"].Visible = true;

            heistUI.SetConfiguration("HF11UIConfig-Initial");          
        }

        public void AwaitingServerData()
        {
        }

        public void ServerReceived(Core.Data.Server.Responses.HeistPlayData data)
        {
            // Each server response gets a new model, and both stages are built with this same
            // instance.
            this.Model = new HF11Model();
            this.Model.ParseData(data.ModelData, data.MaxWin);

            this.Stages = new IHeistStage[]
            {
                new HF11Stage1(this.Model),
                new HF11Stage2(this.Model)
            };

            var cashMeter = this._Mediator.GetService<IHeistUI>().Get<Core.Interfaces.Heist.UI.Gold.IHFUICashMeter>();
            // Empties the meter against the new maximum; the intro later fills it to MaxWin.
            cashMeter.SetCash(0, this.Model.MaxWin);
        }

        public IHeistStage GetCurrentStage()
        {
            if (this._StageIndex >= this.Stages.Count)
            {
                // We've finished the heist...
                return null;
            }

            return this.Stages[this._StageIndex];
        }

        /// <summary>
        /// Moves past the finished stage. A failed stage 1 moves the index by two, so with two
        /// stages it becomes 2, GetCurrentStage returns null and stage 2 is skipped. The stage
        /// argument is unused.
        /// </summary>
        public void StageCompleted(IHeistStage stage)
        {
            if (this.Model.IsStage1Failed)
            {
                this._StageIndex += 2;
            }
            else
            {
                this._StageIndex++;
            }
        }

        public void Dispose()
        {
            // Stages is set only by ServerReceived, so it may still be null here.
            if (this.Stages != null)
            {
                foreach (var stage in this.Stages)
                {
                    stage.Dispose();
                }
            }

            foreach (var scene in this.ActiveScenes.Values)
            {
                scene.Dispose();
            }

            this.ActiveScenes.Clear();

            // Content is unloaded last, after the stages and scenes are disposed.
            this.UnloadHeist(this._Mediator.GetService<IServer>().Content);
        }
    }
}
