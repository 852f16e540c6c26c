/*
 * Asks the server to move the player to another town and acts on the answer. If the move succeeds,
 * it fires a TOWN_UNLOCKED player event when the town was still locked and closes the world map
 * into that town with the given slot data. If the move fails, it returns to GSWorldMapMain. Either
 * way the state ends once the response arrives.
 */
using Core.Data.GameEvents;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Server;
using Core.Interfaces.WorldMap;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using WorldMap.States;

namespace WorldMap.States
{
    public class GSRequestTownTravel : BaseState
    {
        private readonly IMediator _Mediator;
        private readonly TownData _NextTown;
        private readonly TownSlotData _SlotData;
        private IWorldMapInstance _WorldMapInstance;

        public GSRequestTownTravel(IMediator mediator, TownData nextTown, TownSlotData slotData) : base("GSRequestTownTravel")
        {
            _Mediator = mediator;
            _NextTown = nextTown;
            _SlotData = slotData;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _WorldMapInstance = _Mediator.GetService<IWorldMapInstance>();

            _Mediator.GetService<IServer>().Town.RequestTownTravel(OnRequestComplete, _NextTown.ID);
        }

        private void OnRequestComplete(TownTravelResponseData data)
        {
            // `_NextTown.Unlocked` holds the town's status from before the request. So the event
            // fires only on the first successful trip to a town that was locked, not on later
            // visits.
            if(!_NextTown.Unlocked && data.Success)
            {
                _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.TOWN_UNLOCKED, _NextTown.ID);
            }

            if(data.Success)
            {
                // On success no next state is set here; leaving the map is handed to CloseWorldMap
                // with the target town and its slot data.
                _WorldMapInstance.CloseWorldMap(_NextTown, _SlotData);
            }
            else
            {
                SetNextGameState(new GSWorldMapMain(_Mediator));
            }

            // This is set after either branch, so the state never stays waiting once the server
            // has replied, whether the travel succeeded or failed.
            EndState = true;
        }

        public override void Dispose()
        {
            base.Dispose();
            _WorldMapInstance = null;
        }
    }
}
