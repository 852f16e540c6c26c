/*
 * Connects the pub heist to the host. It supplies the state object for each phase, loads content
 * and scenes, and builds the model and stage when server data arrives. Calls must come in order:
 * SetMediator first, then Load, which uses the mediator for content and UI. ServerReceived comes
 * next; it needs the scenes from Load and creates Model and Stages. After that, GetCurrentStage
 * and StageCompleted step through the stages with _StageIndex. Dispose releases stages and scenes,
 * then unloads content.
 */
using System.Collections.Generic;
using System.Linq;
using HeistCore;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Server;
using HeistCore.Data;
using HeistCore.States;
using HeistCore.States.Heist;
using HF06.Scenes;
using Kraken.Core.Audio;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Utils;
using HF06.Stage1;
using HF06.Stage1.States;
using HF06.Stage1.Tutorials.States;
using HF06.Stage1.Interfaces.Bonzo;
using HF06.Stage1.Interfaces.Crate;
using HeistReaders.Heists;
using HF06.Stage1.Interfaces;

using Helper = Core.Common.Helper.SceneExtensions;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Shelf;

namespace HF06
{
    [Scenario("T02", "Dublin", "HF06", "Pub", "Content/XML/XHF06UI.pack", "XHF06UI", "Content/Graphics/HF06.pack", "HF06", "Content/Audio/AHF06.pack", "AHF06", "Content/XML/XHF06.pack", "XHF06")]
    public class HF06Scenario : IHeistScenario<HF06Model>
    {
        private IMediator _Mediator;

        private int _StageIndex = 0;

        public TownHeistData HeistData { get; private set; }

        public IDictionary<string, Scene> ActiveScenes { get; private set; }
        public IList<IHeistStage> Stages { get; private set; }

        public HF06Model Model { get; private set; }

        #region Get States

        public IHeistIntroState GetHeistIntroState()
        {
            return new HF06IntroState();
        }

        public ITutorialConfirmState GetTutorialConfirmState()
        {
            // Model is created in ServerReceived, so this is only meaningful after server data has
            // arrived; null means the tutorial is skipped.
            if(!Model.TutorialActive) return null;
            
            return new TSConfirmTutorial();
        }

        public ITutorialState GetPlayTutorialState()
        {
            return new HSPlayStageTutorials(HeistData.ID);
        }

        public ITutorialState GetConfirmRealPlayAfterTutorialState()
        {
            return new TS06ConfirmRealPlay();
        }

        public IHeistConfirmState GetHeistConfirmState()
        {
            // Passes on the mediator and heist data, so SetMediator and Load must have run first.
            return new HSConfirm(_Mediator, HeistData);
        }

        public IHeistStagePlayState GetHeistPlayState()
        {
            return new HSPlayStage("HF06PlayHeist");
        }

        public IHeistEndState GetHeistEndState()
        {
            return new HSEnd("HF06");
        }

        #endregion

        public void SetMediator(IMediator mediator)
        {
            _Mediator = mediator;
        }

        public void Load(TownHeistData heistData)
        {
            HeistData = heistData;
            this.LoadHeist(_Mediator.GetService<IServer>().Content);

            HeistAnchor.SetResolutionOffset(-160);

            //Create UI
            IHeistUI ui = _Mediator.GetService<IHeistUI>();
            ui.Create("HF06UI");

            ActiveScenes = new Dictionary<string, Scene>()
            {
                { "HF06Scene", new HF06Scene() },
                { "HF06TutorialScene", new HF06TutorialScene() },
            };

            // Only the main scene is made visible here; the tutorial scene keeps its default
            // visibility.
            ActiveScenes["HF06Scene"].Visible = true;

            ui.SetConfiguration("HF06UIConfig-Initial");
        }

        public void AwaitingServerData()
        {
        }

        public void ServerReceived(HeistPlayData data)
        {
            Model = new HF06Model();

            Model.ParseData(data.ModelData, data.MaxWin);

            // A flat list of every shelved ID, used to give each shelf the IDs held on the other
            // shelves.
            var allShelvedBottles = Model.Shelves.SelectMany(s => s).ToList();

            // Shelves are gathered from both scenes in dictionary order and matched by index with
            // Model.Shelves. Their count and order must line up with the parsed shelves, or
            // Model.Shelves[i] goes out of range.
            var shelves = ActiveScenes
                .SelectMany(s => s.Value.GetAll<IShelf>())
                .ToList();

            for (int i = 0; i < shelves.Count; i++)
            {
				var shelfInLimbo = Model.Shelves[i];
                // Except is a set difference, so the second array holds the distinct IDs found
                // elsewhere but not on this shelf; for example, shelves {1,2} and {2,3} give shelf
                // 0 the array {3}.
                shelves[i].CreateBottles(shelfInLimbo.ToArray(), allShelvedBottles.Except(shelfInLimbo).ToArray(), Model.FrontOnShelf[i]);
            }

            Stages = new IHeistStage[]
            {
                new HF06Stage1(Model),
            };

            // Resets the cash meter to zero against the new MaxWin.
            _Mediator.GetService<IHeistUI>().Get<IHFUICashMeter>().SetCash(0, Model.MaxWin);
        }

        public IHeistStage GetCurrentStage()
        {
            // With one stage, StageCompleted moves the index to 1, which equals Count, so null is
            // returned from then on.
            return _StageIndex < Stages.Count ? Stages[_StageIndex] : null;
        }

        public void StageCompleted(IHeistStage stage)
        {
            _StageIndex++;
        }

        public void Dispose()
        {
            if (Stages != null)
            {
                foreach (IHeistStage s in Stages)
                {
                    s.Dispose();
                }
            }
            
            // Unlike Stages, ActiveScenes has no null check, so Load must have run before Dispose.
            foreach (Scene v in ActiveScenes.Values)
            {
                v.Dispose();
            }

            ActiveScenes.Clear();

            this.UnloadHeist(_Mediator.GetService<IServer>().Content);
        }
    }
}
