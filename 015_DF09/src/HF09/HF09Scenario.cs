/*
 * Connects the Rathaus heist to the host. SetMediator must come first, because Load, Dispose and
 * the state factories get their services through the mediator. Load prepares the asset packs, the
 * UI and five scenes; ServerReceived later builds the model and the three stages, so anything that
 * touches Model or Stages needs the server data first. The host then steps through the stages with
 * GetCurrentStage and StageCompleted, which share one index. Dispose tears down the stages, the
 * scenes and the packs.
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

using HeistCore;
using HeistCore.Data;
using HeistCore.States.Heist;

using HF09.Scenes;
using HF09.Stage1;
using HF09.Stage2;
using HF09.Stage3;

using Kraken.Core.Layout;

namespace HF09
{
    [Scenario("T03", "Vienna", "HF09", "Rathaus",
        "Content/XML/XHF09UI.pack", "XHF09UI",
        "Content/Graphics/HF09.pack", "HF09",
        "Content/Audio/AHF09.pack", "AHF09",
        "Content/XML/XHF09.pack", "XHF09")]
    public class HF09Scenario : IHeistScenario<HF09Model>
    {
        /// <summary>
        /// Index into Stages of the current stage; it starts at 0 and only StageCompleted advances
        /// it.
        /// </summary>
        private int _StageIndex;

        private IMediator _Mediator;

        public TownHeistData HeistData { get; private set; }
        public IDictionary<string, Scene> ActiveScenes { get; private set; }

        public IList<IHeistStage> Stages { get; private set; }
        public HF09Model Model { get; private set; }

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public IHeistConfirmState GetHeistConfirmState()
        {
            return new HSConfirm(_Mediator, HeistData);
        }

        public IHeistIntroState GetHeistIntroState()
        {
            return null; 
        }

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // Model is set only in ServerReceived, so this call needs the server data first.
            if (!Model.TutorialActive) return null;
            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState()
        {
            return new HSPlayStageTutorials(HeistData.ID);
        }

        public ITutorialState GetConfirmRealPlayAfterTutorialState()
        {
            return null;
        }

        public IHeistStagePlayState GetHeistPlayState()
        {
            return new HSPlayStage("HF09");
        }

        public IHeistStage GetCurrentStage()
        {
            // Index 2 is the third stage: after FailStage2 it is skipped and null is returned.
            // Null is also returned once the index passes the last stage.
            if (_StageIndex == 2 && Model.IsStage2Failed) return null;
            if (_StageIndex >= Stages.Count) return null;

            return Stages[_StageIndex];
        }

        public void StageCompleted(IHeistStage stage)
        {
            // The stage passed in is not checked; each call simply moves to the next index.
            _StageIndex++;
        }

        public IHeistEndState GetHeistEndState()
        {
            return new HSEnd("HF09");
        }

        public void Load(TownHeistData heistData)
        {
            HeistAnchor.SetResolutionOffset(-360);

            HeistData = heistData;

            //Load up the Heist asset packs.
            this.LoadHeist(_Mediator.GetService<IServer>().Content);

            //Gets the HeistUI service, loads up the HeistUI asset pack.
            var heistUi = _Mediator.GetService<IHeistUI>();
            heistUi.Create("HF09UI");

            //Construct our scene objects...
            ActiveScenes = new Dictionary<string, Scene>()
            {
                { "HF09Scene1", new HF09Scene1()},
                { "HF09Scene2", new HF09Scene2()},
                { "HF09Scene3", new HF09Scene3()},
                { "HF09TutorialScene", new HF09TutorialScene()},
                { "HF09Transition", new HF09TransitionScene()}
            };

            // Only the first scene is made visible here.
            ActiveScenes["HF09Scene1"].Visible = true;
            
            heistUi.SetConfiguration("HF09UIConfig-Initial");
        }

        public void AwaitingServerData()
        {
        }

        public void ServerReceived(HeistPlayData data)
        {
            Model = new HF09Model();
            Model.ParseData(data.ModelData, data.MaxWin);

            // The order matters, because GetCurrentStage indexes into this array and skips index 2
            // after stage 2 fails.
            Stages = new IHeistStage[]
            {
                new HF09Stage1(Model),
                new HF09Stage2(Model),
                new HF09Stage3(Model)
            };

            // The cash meter starts at zero out of the maximum win.
            _Mediator.GetService<IHeistUI>().Get<IHFUICashMeter>().SetCash(0, Model.MaxWin);
        }

        public void Dispose()
        {
            // Stages exists only after ServerReceived, hence the null check. ActiveScenes is used
            // without a check, so Load must have run.
            if (Stages != null)
            {
                foreach (var s in Stages)
                    s?.Dispose();
            }

            foreach (var s in ActiveScenes.Values)
                s.Dispose();

            ActiveScenes.Clear();

            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
