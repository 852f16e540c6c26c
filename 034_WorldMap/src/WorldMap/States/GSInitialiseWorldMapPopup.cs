/*
 * Opens the town popup on the world map for one town ID. On entry it hides the map markers and
 * asks the server for that town's full data. When the data arrives, it builds and shows the popup,
 * then hands control to GSWorldMapPopup. The map instance is cached on entry so the server
 * callback can reach it later.
 */
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.Server;
using Core.Interfaces.WorldMap;
using Core.Interfaces.WorldMap.Popup;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using WorldMap.States;
using IWorldMapPopup = Core.Interfaces.WorldMap.Popup.IWorldMapPopup;

namespace WorldMap.States
{
    public class GSInitialiseWorldMapPopup : BaseState
    {
        private readonly string _TownId;
        private readonly IMediator _Mediator;
        private IWorldMapInstance _WorldMapInstance;

        public GSInitialiseWorldMapPopup(string townId, IMediator mediator) : base("GSInitialiseWorldMapPopup")
        {
            _TownId = townId;
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            // Cached here rather than in the constructor because the mediator's services are
            // looked up on entry and reused in the callback.
            _WorldMapInstance = _Mediator.GetService<IWorldMapInstance>();
            _WorldMapInstance.GetScene<IWorldMapScene>().HideMarkers();
            _Mediator.GetService<IServer>().Town.GetFullTownData(_TownId, OnTownDataReceived, false);
        }

        private void OnTownDataReceived(TownData data)
        {
            // The popup gets its data and mediator before being registered on the map instance and
            // displayed, so it is complete by the time it is shown.
            var popup = _Mediator.Create<IWorldMapPopup>();
            popup.SetTownData(data);
            popup.SetMediator(_Mediator);
            _WorldMapInstance.SetPopup(popup);

            popup.Display();

            // The state only ends once the server has answered, so the game waits here until the
            // popup exists.
            EndState = true;
            SetNextGameState(new GSWorldMapPopup(_Mediator));
        }

        public override void Dispose()
        {
            base.Dispose();
            _WorldMapInstance = null;
        }
    }
}
