/*
 * Plugs the post office heist into the heist flow. It hands out the intro, tutorial, confirm, play
 * and end states, loads content and UI, and builds the main and tutorial scenes. When server data
 * arrives it builds the model and its single stage, then fills the attempts bar and cash meter.
 * SetMediator must run before Load, ServerReceived and Dispose, since each one reads _Mediator.
 */
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Server;
using HeistCore;
using HeistCore.Data;
using HeistCore.States.Heist;
using Kraken.Core.Layout;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Attributes.Heist;
using HF01.Scenes;
using HF01.Stage1;
using HF01.Stage1.Tutorials;

namespace HF01
{
    [Scenario("T01", "London", "HF01", "Post Office", new string[] { "Content/XML/XHF01UI.pack", "XHF01UI", "Content/Graphics/HF01.pack", "HF01", "Content/Audio/AHF01.pack", "AHF01", "Content/XML/XHF01.pack", "XHF01" })]
    public class HF01Scenario : IHeistScenario<HF01Model>
    {
        private int _StageIndex;
        private IMediator _Mediator;

        public TownHeistData HeistData { get; private set; }
        public IDictionary<string, Scene> ActiveScenes { get; private set; }
        public IList<IHeistStage> Stages { get; private set; }
        public HF01Model Model { get; private set; }

        public IHeistIntroState GetHeistIntroState()
        {
            return new HF01IntroState();
        }

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // Returning null skips tutorial confirmation. Model is created in ServerReceived, so
            // that must run before this call.
            if (!Model.TutorialActive) return null;

            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState()
        {
            return new HSPlayStageTutorials(HeistData.ID);
        }

        public ITutorialState GetConfirmRealPlayAfterTutorialState()
        {
            return new TS01Reset();
        }

        public IHeistConfirmState GetHeistConfirmState()
        {
            return new HSConfirm(_Mediator, HeistData);
        }

        public IHeistStagePlayState GetHeistPlayState()
        {
            return new HSPlayStage("HF01PlayHeist");
        }

        public IHeistEndState GetHeistEndState()
        {
            return new HSEnd("HF01");
        }

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            // Set the Anchor offset
            HeistAnchor.SetResolutionOffset(-100);

            HeistData = heistData;

            // Heist content is loaded through the server service's content.
            this.LoadHeist(_Mediator.GetService<IServer>().Content);

            IHeistUI ui = _Mediator.GetService<IHeistUI>();
            ui.Create("HF01UI");

            // Setup scene
            ActiveScenes = new Dictionary<string, Scene>
            {
                {"PostOffice", new HF01Scene() },
                { "PostOfficeTutorial", new HF01TutorialScene() }
            };

            // Only the main scene starts visible, and the tutorial scene stays hidden.
            ActiveScenes["PostOffice"].Visible = true;
            ui.SetConfiguration("HF01UIConfig-Initial");
        }

        public void AwaitingServerData()
        {
        }

        public void ServerReceived(HeistPlayData data)
        {
            Model = new HF01Model();
            Model.ParseData(data.ModelData, data.MaxWin);

            // There is only one stage, so GetCurrentStage returns null after the first
            // StageCompleted.
            Stages = new IHeistStage[] { new HF01Stage1(Model) };

            IHeistUI ui = _Mediator.GetService<IHeistUI>();
            // The bar shows remaining attempts out of the total. Right after parsing,
            // CurrentAttempts is 0, so with 3 attempts it shows 3 of 3.
            ui.Get<IHFUIAttemptsBar>().SetAttempts(Model.MaxAttempts - Model.CurrentAttempts, Model.MaxAttempts);
            ui.Get<IHFUICashMeter>().SetCash(0, Model.MaxWin);
        }

        public IHeistStage GetCurrentStage()
        {
            // Null means every stage is done. Stages must already be set by ServerReceived.
            if (_StageIndex >= Stages.Count) return null;

            return Stages[_StageIndex];
        }

        public void StageCompleted(IHeistStage stage)
        {
            // The stage argument is ignored, and the index moves forward on every call.
            _StageIndex++;
        }

        public void Dispose()
        {
            // Stages is null if server data never arrived. ActiveScenes has no such check, so Load
            // must have run.
            if (Stages != null)
            {
                foreach (IHeistStage stage in Stages) stage.Dispose();
            }

            foreach (Scene scene in ActiveScenes.Values)
            {
                scene.Dispose();
            }

            ActiveScenes.Clear();

            // Content is unloaded only after the stages and scenes that use it are disposed.
            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
