/*
 * Sets up and runs the London jewellers heist. SetMediator must run before Load, which loads the
 * heist content, creates the UI and builds the main and tutorial scenes. ServerReceived later
 * builds the model from the server data, counts the jewels in the main scene and creates the
 * single stage. GetCurrentStage and StageCompleted walk the stage list by index, and Dispose
 * releases stages, scenes and content.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;

using HeistCore.States.Heist;

using HF02.Scenes;
using HF02.Stage1;
using HF02.Stage1.Interfaces;
using HF02.Stage1.Tutorials;

using Core.Common.Helper;

using HeistCore.Data;

using Kraken.Core.Layout;

using Core.Data.Server.Town;
using Core.Common.Attributes.Heist;
using Core.Data.Server.Responses;

using HeistCore;

using Core.Interfaces.UI;

#endregion

namespace HF02
{
    /// <summary>
    ///     Defines the heist start.
    /// </summary>
    [Scenario(
        "T01",
        "London",
        "HF02",
        "Jewellers",
        "Content/XML/XHF02UI.pack",
        "XHF02UI",
        "Content/Graphics/HF02.pack",
        "HF02",
        "Content/Audio/AHF02.pack",
        "AHF02",
        "Content/XML/XHF02.pack",
        "XHF02")]
    public class HF02Scenario : IHeistScenario<HF02Model>
    {
        private int _StageIndex;
        /// <summary>
        /// Load, Dispose and GetHeistConfirmState all read this, so SetMediator has to be called
        /// before them.
        /// </summary>
        private IMediator _Mediator;

        public TownHeistData HeistData { get; private set; }

        public IDictionary<string, Scene> ActiveScenes { get; private set; }

        public IList<IHeistStage> Stages { get; private set; }

        public HF02Model Model { get; private set; }

        public IHeistIntroState GetHeistIntroState() => new Stage1.States.HF02Intro();

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // Returns null when the tutorial is off, so the caller must handle a missing confirm
            // state; Model is only set once ServerReceived has run.
            if (!Model.TutorialActive) return null;
            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState() => new HSPlayStageTutorials(HeistData.ID);

        public ITutorialState GetConfirmRealPlayAfterTutorialState() => new TS02Reset();

        public IHeistConfirmState GetHeistConfirmState() => new HSConfirm(_Mediator, HeistData);

        public IHeistStagePlayState GetHeistPlayState() => new HSPlayStage("HF02PlayHeistStage");

        public IHeistEndState GetHeistEndState() => new HSEnd("HF02");

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            HeistAnchor.SetResolutionOffset(-100);
            HeistData = heistData;
            this.LoadHeist(_Mediator.GetService<Core.Interfaces.Server.IServer>().Content);
            var heistUi = _Mediator.GetService<IHeistUI>();
            heistUi.Create("HF02UI");
            // Tutorial states look up the main scene by the key "Jewelers", so that key must not
            // change.
            ActiveScenes = new Dictionary<string, Scene>
            {
                {"Jewelers", new HF02JewelerScene()},
                {"JewelersTutorial", new HF02TutorialScene()},
            };
            heistUi.SetConfiguration("HF02UIConfig-Initial");
            // Only the main scene is shown at load; the first tutorial state makes the tutorial
            // scene visible.
            ActiveScenes["Jewelers"].Visible = true;
        }

        public void AwaitingServerData()
        {
        }

        public void ServerReceived(HeistPlayData data)
        {
            Model = new HF02Model();
            Model.ParseData(data.ModelData, data.MaxWin);
            // Sums the contents of every jewel in every compartment of the main scene; four
            // compartments of three jewels holding 1 each give 12. The model needs this total
            // before the first ItemCollected.
            var maxCollectables = ActiveScenes["Jewelers"]
                .GetAll<ICompartment>()
                .Sum(s => s.Jewels.Select(j => j.Contents).Sum());
            Model.SetTotalCollectables(maxCollectables);
            // With one stage, the stage index only runs from 0 to 1.
            Stages = new List<IHeistStage>
            {
                new HF02Stage1(Model)
            };
        }

        public IHeistStage GetCurrentStage()
        {
            // Returns null once StageCompleted has advanced past the last stage.
            if (_StageIndex < Stages.Count) return Stages[_StageIndex];
            return null;
        }

        public void StageCompleted(IHeistStage stage)
        {
            _StageIndex++;
        }

        public void Dispose()
        {
            // Stages is null if ServerReceived never ran, hence the check; ActiveScenes is
            // expected to have been set by Load.
            if (Stages != null)
            {
                foreach (var stage in Stages)
                {
                    stage.Dispose();
                }
            }
            foreach (Scene sc in ActiveScenes.Values)
                sc.Dispose();
            ActiveScenes.Clear();
            this.UnloadHeist(_Mediator.GetService<Core.Interfaces.Server.IServer>().Content);
        }
    }
}
