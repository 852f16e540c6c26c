using Core.Common.Attributes.Heist;
using Core.Data.Server.Responses;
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
using Kraken.Core.Layout;
using System.Collections.Generic;
using HF04.Scenes;
using HF04.Stage1;
using HF04.Stage1.States;
using HF04.Stage1.Tutorials;

namespace HF04
{
    /// <summary>
    /// HF04 'Shop' Heist.
    /// </summary>
    [Scenario("T02", "Dublin", "HF04", "Shop",
         "Content/XML/XHF04UI.pack",    "XHF04UI",
         "Content/Graphics/HF04.pack",  "HF04",
         "Content/Audio/AHF04.pack",    "AHF04",
         "Content/XML/XHF04.pack",      "XHF04")]
    public class HF04Scenario : IHeistScenario<HF04Model>
    {
        /// <summary>
        /// Index into Stages. It is advanced by StageCompleted, and once it passes the last stage
        /// GetCurrentStage returns null.
        /// </summary>
        private int _StageIndex;
        private IMediator _Mediator;

        /// <summary>
        /// Gets the heist data.
        /// </summary>
        /// <value>The heist data.</value>
        public TownHeistData HeistData { get; private set; }

        /// <summary>
        /// Gets the active scenes.
        /// </summary>
        /// <value>The active scenes.</value>
        public IDictionary<string, Scene> ActiveScenes { get; private set; }

        /// <summary>
        /// Gets the stages.
        /// </summary>
        /// <value>The stages.</value>
        public IList<IHeistStage> Stages { get; private set; }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        public HF04Model Model { get; private set; }

        /// <summary>
        /// Heist intro state.
        /// </summary>
        public IHeistIntroState GetHeistIntroState()
        {
            return new HF04Intro();
        }

        /// <summary>
        /// Tutorial confirm state.
        /// </summary>
        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // The flag is read from Model, which is only created in ServerReceived, so this must
            // be called after server data has arrived.
            if (!Model.TutorialActive)
            {
                return null;
            }

            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState()
        {
            // HeistData is assigned in Load, so Load must have run first.
            return new HSPlayStageTutorials(HeistData.ID);
        }

        public ITutorialState GetConfirmRealPlayAfterTutorialState()
        {
            return null;
        }

        /// <summary>
        /// Gets the heist confirm state.
        /// </summary>
        public IHeistConfirmState GetHeistConfirmState()
        {
            // Uses the mediator given to SetMediator, which must be called before this and before
            // Load.
            return new HSConfirm(_Mediator, HeistData);
        }

        /// <summary>
        /// Heist state.
        /// </summary>
        public IHeistStagePlayState GetHeistPlayState()
        {
            return new HSPlayStage("HF04PlayHeist");
        }

        /// <summary>
        /// Gets the heist end state.
        /// </summary>
        public IHeistEndState GetHeistEndState()
        {
            return new HSEnd("HF04");
        }

        /// <summary>
        /// Sets the mediator.
        /// </summary>
        /// <param name="mediator">The mediator.</param>
        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        /// <summary>
        /// Loads the specified heist data.
        /// </summary>
        /// <param name="heistData">The heist data.</param>
        public void Load(TownHeistData heistData)
        {
            // Applied before any heist content or UI is loaded.
            HeistAnchor.SetResolutionOffset(-100);
            HeistData = heistData;
            // Loads this scenario's packs through the server content service.
            this.LoadHeist(_Mediator.GetService<IServer>().Content);
            var uiManager = _Mediator.GetService<IHeistUI>();
            uiManager.Create("HF04UI");

            //Setup scenes
            ActiveScenes = new Dictionary<string, Scene>
            {
                {"HF04Scene",new HF04Scene() },
                {"HF04TutorialScene",new HF04TutorialScene() }
            };

            //Only display main scene
            ActiveScenes["HF04Scene"].Visible = true;

            // TS04Reset switches back to this same configuration after the tutorial.
            uiManager.SetConfiguration("HF04UIConfig-Initial");
        }

        /// <summary>
        /// Awaiting server data.
        /// </summary>
        public void AwaitingServerData()
        {
        }

        /// <summary>
        /// Servers the received.
        /// </summary>
        /// <param name="data">The data.</param>
        public void ServerReceived(HeistPlayData data)
        {
            // A new model is built for every server response, replacing tweaked values from any
            // earlier one.
            Model = new HF04Model();
            Model.ParseData(data.ModelData, data.MaxWin);

            // There is only one stage, so a single StageCompleted call makes GetCurrentStage
            // return null.
            Stages = new IHeistStage[]
            {
                new HF04Stage1(Model)
            };

            var cashMeter = _Mediator.GetService<IHeistUI>().Get<IHFUICashMeter>();
            // The meter starts at zero against the server's maximum win.
            cashMeter.SetCash(0, Model.MaxWin);
        }

        /// <summary>
        /// Gets the current stage.
        /// </summary>
        /// <returns></returns>
        public IHeistStage GetCurrentStage()
        {
            return _StageIndex < Stages.Count ? Stages[_StageIndex] : null;
        }

        /// <summary>
        /// Stages the completed.
        /// </summary>
        /// <param name="stage">The stage.</param>
        public void StageCompleted(IHeistStage stage)
        {
            _StageIndex++;
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Stages stays null if ServerReceived never ran.
            if (Stages != null)
            {
                foreach (var heistStage in Stages)
                {
                    heistStage.Dispose();
                }
            }

            foreach (var scene in ActiveScenes.Values)
            {
                scene.Dispose();
            }

            ActiveScenes.Clear();
            // Content is unloaded only after stages and scenes have released their objects.
            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
