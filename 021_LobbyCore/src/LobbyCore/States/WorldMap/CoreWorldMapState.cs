/*
 * Runs the world map as a game state and turns the player's choice into a transition. When the map
 * reports completion, a chosen slot starts a world-map-to-slot transition; otherwise a town, or
 * the previous town, starts a world-map-to-town transition. The state listens to both the map and
 * whichever transition it created. On success it sets CoreSlotState or CoreTownState as next and
 * ends. On failure it stops listening and restarts the map so the player can choose again. The map
 * service is destroyed on exit, and also immediately when a slot transition completes.
 */
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Transitions;
using Core.Interfaces.WorldMap;
using Kraken.Core.GameLogic.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using LobbyCore.States.Slot;
using LobbyCore.States.Town;

namespace LobbyCore.States.WorldMap
{
    /// <summary>
    /// The core world map state which handles all logic
    /// for the core world map transition.
    /// Listens to the world map for completion (choice of town to move to).
    /// Starts transition to selected town.
    /// </summary>
    public sealed class CoreWorldMapState : BaseState, IWorldMapCompleteListener, IWorldMapToTownTransitionListener, IWorldMapToSlotTransitionListener
    {
        /// <summary>
        /// Shared with the next state, which is built with the same mediator.
        /// </summary>
        private readonly IMediator _Mediator;
        private IWorldMapInstance _WorldMapInstance;
        /// <summary>
        /// The town the player came from; it may be null or empty, and is only used as a fallback
        /// when the map returns no town.
        /// </summary>
        private readonly string _PreviousTown;
        /// <summary>
        /// Kept so the completion callback knows which town to pass to CoreTownState.
        /// </summary>
        private string _NextTown;
        private IWorldMapToTownTransition _WorldMapToTownTransition;
        private IWorldMapToSlotTransition _WorldMapToSlotTransition;
        
        public CoreWorldMapState(IMediator mediator, string previousTown) : base("CoreWorldMapState")
        {
            _Mediator = mediator;
            _PreviousTown = previousTown;
        }

        /// <summary>
        /// The listener is registered before Start so the map's completion call reaches this state.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Instantiate the world map and register for data.
            _WorldMapInstance = _Mediator.GetService<IWorldMapInstance>();
            _WorldMapInstance.SetMediator(_Mediator);
            _WorldMapInstance.RegisterListener(this);
            
            // Start the world map.
            _WorldMapInstance.Start();
        }

        protected override void OnExit()
        {
            // Guarded because OnTransitionComplete for a slot may already have destroyed the
            // service and cleared the field.
            if (_WorldMapInstance != null)
            {
                _Mediator.DestroyService<IWorldMapInstance>();
                _WorldMapInstance = null;
            }

            base.OnExit();
        }

        /// <summary>
        /// A slot choice wins over a town choice. townData.ID is read on that path, so a slot must
        /// arrive with its town. If both arguments are null and there is no previous town, nothing
        /// starts and the map stays as it is.
        /// </summary>
        public void OnWorldMapComplete(TownData townData, TownSlotData slotData)
        {
            if (slotData != null)
            {
                // Create transition to town slot scene.
                _WorldMapToSlotTransition = _Mediator.Create<IWorldMapToSlotTransition>();
                _WorldMapToSlotTransition.RegisterListener(this);
                _WorldMapToSlotTransition.Start(_Mediator, slotData.ID, slotData.NrgsId, townData.ID);
            }
            else if (townData != null || !string.IsNullOrEmpty(_PreviousTown))
            {
                // Example: townData null with previous town "A" sends the player back to "A"; a
                // non-null townData always uses its own ID.
                _NextTown = townData == null ? _PreviousTown : townData.ID;
                
                // Create the town transition.
                _WorldMapToTownTransition = _Mediator.Create<IWorldMapToTownTransition>();
                _WorldMapToTownTransition.RegisterListener(this);
                
                // Initiate the transition.
                _WorldMapToTownTransition.Start(_Mediator, _NextTown);
            }
        }

        /// <summary>
        /// After a failure the map is started again, which gives the player another choice through
        /// OnWorldMapComplete.
        /// </summary>
        public void OnWorldMapToTownTransitionFailed(IWorldMapToTownTransition transition)
        {
            _WorldMapToTownTransition.DeregisterListener(this);
            _WorldMapInstance.Start();
        }

        public void OnWorldMapToTownTransitionComplete(IWorldMapToTownTransition transition)
        {
            _WorldMapToTownTransition.DeregisterListener(this);
            // The next state gets the town stored when the transition began, not the one in the
            // transition object.
            SetNextGameState(new CoreTownState(_Mediator, _NextTown));
            EndState = true;
        }

        public void OnTransitionFailed(IWorldMapToSlotTransition transition)
        {
            _WorldMapToSlotTransition.DeregisterListener(this);
            _WorldMapInstance.Start();
        }

        /// <summary>
        /// The slot and town IDs come back from the transition rather than being kept by this
        /// state.
        /// </summary>
        public void OnTransitionComplete(IWorldMapToSlotTransition transition, string slotId, string townId)
        {
            _WorldMapToSlotTransition.DeregisterListener(this);
            SetNextGameState(new CoreSlotState(_Mediator, slotId, townId));
            EndState = true;

            // The map is released here, right after the next state is set, instead of waiting for
            // OnExit.
            if (_WorldMapInstance != null)
            {
                _Mediator.DestroyService<IWorldMapInstance>();
                _WorldMapInstance = null;
            }
        }
    }
}
