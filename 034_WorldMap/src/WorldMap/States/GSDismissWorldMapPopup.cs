/*
 * A game state that closes the world map popup and, once the popup reports that it has closed,
 * moves either back to the main world map state or on to a town travel request. OnEnter gets the
 * world map instance from the mediator, registers this state as the popup's dismissal listener,
 * and then dismisses the popup. The dismissal callback picks the next state and ends this one.
 * OnExit deregisters from the popup and disposes it.
 */
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.WorldMap;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using WorldMap.States;
using IWorldMapPopup = Core.Interfaces.WorldMap.Popup.IWorldMapPopup;

namespace WorldMap.States
{
    public class GSDismissWorldMapPopup : BaseState, IPopupDismissedListener
    {
        private readonly IMediator _Mediator;
        private readonly TownData _TownData;
        private readonly TownSlotData _SlotData;
        private IWorldMapInstance _WorldMapInstance;

        public GSDismissWorldMapPopup(IMediator mediator, TownData nextTown, TownSlotData slotId) : base("GSDismissWorldMapPopup")
        {
            _Mediator = mediator;
            _TownData = nextTown;
            _SlotData = slotId;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _WorldMapInstance = _Mediator.GetService<IWorldMapInstance>();
            
            var popup = _WorldMapInstance.GetPopup<IWorldMapPopup>();
            // Registration happens before Dismiss so the callback can still reach this state if
            // the popup reports its dismissal immediately.
            popup.RegisterListener(this);
            popup.Dismiss();
        }

        public void OnPopupDismissed(IPopup popup)
        {
            // A null town means the flow returns to the main world map state; otherwise the town
            // and slot go on to the travel request.
            if(_TownData == null)
            {
                SetNextGameState(new GSWorldMapMain(_Mediator));
            }
            else
            {
                SetNextGameState(new GSRequestTownTravel(_Mediator, _TownData, _SlotData));
            }

            EndState = true;
        }

        protected override void OnExit()
        {
            var popup = _WorldMapInstance.GetPopup<IWorldMapPopup>();
            popup?.DeregisterListener(this);
            popup?.Dispose();
            base.OnExit();
        }

        public override void Dispose()
        {
            base.Dispose();
            _WorldMapInstance = null;
        }
    }
}
