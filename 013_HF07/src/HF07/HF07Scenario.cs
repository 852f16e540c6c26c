/*
 * Describes the Opera House heist to the heist framework. It names the content packs to load and
 * hands out the intro, tutorial, confirm, play and end states. The calls must come in order:
 * SetMediator first, then Load, which loads content, creates the UI and builds the three scenes
 * with only Scene1 visible. ServerReceived then builds the model and the two stages from the
 * server data. After each stage finishes, StageCompleted moves _StageIndex on, and GetCurrentStage
 * returns null once the index passes the last stage. Dispose tears down the stages and scenes and
 * unloads the content.
 */
using System;
using System.Collections.Generic;
using Core.Common.Attributes.Heist;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Server;
using Core.Interfaces.Heist.UI;
using HeistCore;
using HeistCore.Data;
using HF07.Scenes;
using HeistCore.States.Heist;
using Kraken.Core.Layout;
using HF07.Stage1;
using HF07.Stage2;
using Core.Data.Server.Responses;
using Core.Interfaces.Heist.UI.Gold;

namespace HF07
{
    [Scenario(
        "T03",
        "Vienna",
        "HF07",
        "Opera House",
        new string[]
        {
            "Content/XML/XHF07UI.pack",
            "XHF07UI",

            "Content/Graphics/HF07.pack",
            "HF07",

            "Content/Audio/AHF07.pack",
            "AHF07",

            "Content/XML/XHF07.pack",
            "XHF07"
        })]
    public class HF07Scenario : IHeistScenario<HF07Model>
    {
        public TownHeistData HeistData { get; private set; }

        public IDictionary<string, Scene> ActiveScenes { get; private set; }

        public IList<IHeistStage> Stages { get; private set; }

        public HF07Model Model { get; private set; }

        public IHeistIntroState GetHeistIntroState() => new HF07IntroState();

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // With the tutorial switched off there is no confirm state, and null is returned.
            if (!Model.TutorialActive)
            {
                return null;
            }

            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState() => new HSPlayStageTutorials(this.HeistData.ID);

        public ITutorialState GetConfirmRealPlayAfterTutorialState() => null;

        public IHeistConfirmState GetHeistConfirmState() => new HSConfirm(_Mediator, this.HeistData);

        public IHeistStagePlayState GetHeistPlayState() => new HSPlayStage("HF07PlayHeist");

        public IHeistEndState GetHeistEndState() => new HSEnd("HF07");

        IMediator _Mediator;

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            // Set before any content or UI is created in the steps below.
            HeistAnchor.SetResolutionOffset(-260);

            HeistData = heistData;

            // Uses _Mediator, so SetMediator must already have been called.
            this.LoadHeist(_Mediator.GetService<IServer>().Content);

            var ui = _Mediator.GetService<IHeistUI>();

            ui.Create("HF07UI");

            this.ActiveScenes = new Dictionary<string, Scene>()
            {
                {nameof(HF07Scene1), new HF07Scene1 () },
                {nameof(HF07Scene2), new HF07Scene2 () },
                {nameof(HF07TutorialScene), new HF07TutorialScene () },
            };

            this.ActiveScenes[nameof(HF07Scene1)].Visible = true;
            ui.SetConfiguration("HF07UIConfig-Initial");
        }

        public void AwaitingServerData()
        {

        }

        public void ServerReceived(HeistPlayData data)
        {
            // A new model is built for each server response, so nothing carries over from earlier
            // data.
            this.Model = new HF07Model ();
            this.Model.ParseData (data.ModelData, data.MaxWin);

            this.Stages = new IHeistStage[]
            {
                new HF07.Stage1.HF07Stage1 (this.Model),
                new HF07Stage2(this.Model)
            };

            // The cash meter starts at zero against the maximum for this heist.
            _Mediator.GetService<IHeistUI>().Get<IHFUICashMeter>().SetCash(0, this.Model.MaxWin);
        }

        public IHeistStage GetCurrentStage()
        {
            if (_StageIndex < Stages.Count)
            {
                return Stages[_StageIndex];
            }

            return null;
        }

        int _StageIndex;

        public void StageCompleted(IHeistStage stage)
        {

            // Leaving stage 0: if Model.Stage1Completed is true the index becomes 1 (Stage2).
            // Otherwise it becomes 2, which with two stages makes GetCurrentStage return null and
            // skips Stage2.
            if (_StageIndex == 0)
            {
                _StageIndex += this.Model.Stage1Completed ? 1 : 2;
            }
            else
            {
                _StageIndex++;
            }
        }

        public void Dispose()
        {
            // Stages stays null if ServerReceived never ran.
            if (Stages != null)
            {
                foreach (var stage in Stages)
                {
                    stage.Dispose();
                }
            }

            // ActiveScenes is only created in Load.
            foreach (var scene in ActiveScenes.Values)
            {
                scene.Dispose();
            }

            ActiveScenes.Clear();

            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
