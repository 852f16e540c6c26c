/*
 * Runs a single heist as a game state and then returns to the town it was started from. OnEnter
 * creates a heist instance and starts it with the heist data. HeistStarted stores the running
 * scenario. OnHeistComplete adds the scenario's current win to the credit display and starts a
 * heist-to-town transition. When that transition finishes loading, the next state becomes a
 * CoreTownState for the same town id. OnExit disposes the instance and unloads the heist's asset
 * packs.
 */
using System;
using System.Linq;
using System.Reflection;
using Core.Common.Attributes.Heist;
using Core.Data.Heists;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Heist;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using LobbyCore.States.Town;

namespace LobbyCore.States.Heist
{
    /// <summary>
    /// Main state for the heists in the lobby game.
    /// </summary>
    public sealed class CoreHeistState : BaseState, IHeistInstanceNotification, IHeistToTownTransitionListener
    {
        private readonly IMediator         _Mediator;
        private readonly TownHeistData     _HeistData;
        private readonly string            _TownId;

        /// <summary>
        /// Stays null until HeistStarted runs, which is why OnHeistComplete checks it before
        /// reading the win.
        /// </summary>
        private IHeistInstance                       _HeistInstance;
        private IHeistScenario<IHeistModel>          _Scenario;
        private IHeistToTownTransition               _TownTransition;

        /// <param name="mediator">Service mediator.</param>
        /// <param name="townId">The Id of the town we came from.</param>
        /// <param name="heistData">Data object for the heist we will be playing.</param>
        public CoreHeistState(IMediator mediator, string townId, TownHeistData heistData) : base("CoreHeistState")
        {
            _Mediator       = mediator;
            _HeistData      = heistData;
            _TownId         = townId;
        }

        /// <summary>
        /// Starts the heist scenario.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();

            // The state registers as a listener before Start, so callbacks raised during Start,
            // such as HeistStarted, are received.
            _HeistInstance = _Mediator.Create<IHeistInstance>();
            _HeistInstance.RegisterListener(this);
            _HeistInstance.Start(_HeistData, true);
        }

        public void HeistStarted(IHeistScenario<IHeistModel> scenario)
        {
            _Scenario = scenario;
        }

        /// <summary>
        /// Heist has completed and will automatically return to the town, forwarding the win to the UI.
        /// </summary>
        public void OnHeistComplete(TownHeistData data)
        {
            // If no scenario was ever reported, no credit is added, but the return to town still
            // goes ahead.
            if (_Scenario != null)
            {
                _Mediator.GetService<IGameUI>().Get<ICreditComponent>().AddCredit(_Scenario.Model.CurrentWin, TimeSpan.Zero);
            }
            // A new transition is made on each completion, and the town id and heist data are
            // passed so that it returns to the originating town.
            _TownTransition = _Mediator.Create<IHeistToTownTransition>();
            _TownTransition.RegisterListener(this);
            _TownTransition.Start(_Mediator, _TownId, _HeistData);
        }

        public void OnLoadFailure(IHeistToTownTransition transition)
        {
        }

        /// <summary>
        /// Chains to the town state by setting the next state and ending this one; OnExit then runs
        /// the heist cleanup.
        /// </summary>
        public void OnLoadCompleted(IHeistToTownTransition transition)
        {
            SetNextGameState(new CoreTownState(_Mediator, _TownId));
            EndState = true;
        }

        /// <summary>
        /// Unload the heist specific assets.
        /// </summary>
        private void UnloadHeistAssets()
        {
            // Searches the heists of every town for the entry whose HeistID equals this heist's ID
            // and reads the ScenarioAttribute on its scenario type; First throws if no entry
            // matches.
            var attr = LobbyScenarioData.GetData().Towns.SelectMany(s=>s.Heists)
                                        .ToArray().First(s=>s.HeistID.Equals(_HeistData.ID)).ScenarioType
                                        .GetCustomAttribute<ScenarioAttribute>();

            var scenarioDataArray = attr.LoadData;

            // LoadData is read as consecutive pairs, and only the second item of each pair is
            // unloaded. For a length of 5, i takes the values 0 and 2, so items 1 and 3 are
            // unloaded and item 4 is skipped.
            for (var i = 0; i < attr.LoadData.Length-1; i += 2)
            {
                var dataset = new Tuple<string, string>(scenarioDataArray[i], scenarioDataArray[i + 1]);

                AssetPack.UnloadAssetPack(dataset.Item2);
            }

            // These shared heist packs are unloaded whatever the scenario type is.
            AssetPack.UnloadAssetPack("HeistWide");
            AssetPack.UnloadAssetPack("CountDown");
            AssetPack.UnloadAssetPack("HFUICore");
            AssetPack.UnloadAssetPack("AHeistWide");
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Dispose of heist instance.
            _HeistInstance.DeregisterListener(this);
            // The listener is removed before Dispose, so the disposed instance cannot call back
            // into this state.
            _HeistInstance.Dispose();

            UnloadHeistAssets();
        }
    }
}
