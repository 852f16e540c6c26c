/*
 * Runs while the world map popup is open. It registers with the popup and enables it on entry, and
 * reverses both on exit. A town picked by ID is first resolved through the server's full town
 * data. A locked town then leads to GSWorldMapTravelConfirmation and an unlocked one to
 * GSDismissWorldMapPopup. Closing or picking a slot also goes to GSDismissWorldMapPopup, with null
 * for the absent town or slot.
 */
using Core.Interfaces;
using Core.Interfaces.Server;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.WorldMap;
using Core.Interfaces.WorldMap.Popup;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace WorldMap.States
{
    public class GSWorldMapPopup : BaseState, IWorldMapPopupListener, IClosedPressedListener
    {
        private readonly IMediator _Mediator;
        private IWorldMapInstance _WorldMapInstance;

        public GSWorldMapPopup(IMediator mediator) : base("GSWorldMapPopup")
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _WorldMapInstance = _Mediator.GetService<IWorldMapInstance>();
            IWorldMapPopup popup = _WorldMapInstance.GetPopup<IWorldMapPopup>();
            popup.RegisterListener(this);
            popup.SetEnabled(true);
        }

        public void OnTownSelect(string townId)
        {
            // The TownData overload is the callback, so the next state is chosen when the server
            // answers, not at the click.
            _Mediator.GetService<IServer>().Town.GetFullTownData(townId, OnTownSelect, false);
        }

        public void OnTownSelect(Core.Data.Server.Wrappers.TownData townData)
        {
            if (!townData.Unlocked)
            {
                SetNextGameState(new GSWorldMapTravelConfirmation(_Mediator, townData));
            }
            else
            {
                SetNextGameState(new GSDismissWorldMapPopup(_Mediator, townData, null));
            }
            // The next state is set on both branches before the state is ended.
            EndState = true;
        }

        public void OnClose()
        {
            SetNextGameState(new GSDismissWorldMapPopup(_Mediator, null, null));
            EndState = true;
        }

        public void OnSlotSelected(Core.Data.Server.Wrappers.TownData townData, Core.Data.Server.Town.TownSlotData slotData)
        {
            SetNextGameState(new GSDismissWorldMapPopup(_Mediator, townData, slotData));
            EndState = true;
        }

        protected override void OnExit()
        {
            IWorldMapPopup popup = _WorldMapInstance.GetPopup<IWorldMapPopup>();
            popup.DeregisterListener(this);
            popup.SetEnabled(false);
            base.OnExit();
        }

        public override void Dispose()
        {
            base.Dispose();
            _WorldMapInstance = null;
        }
    }
}
