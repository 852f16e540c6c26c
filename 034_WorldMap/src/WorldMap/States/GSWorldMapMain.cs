/*
 * Runs the main world map state. On entry it gets services from the mediator, registers itself on
 * the UI buttons, credit wheel, town markers and high-roller service, and starts background music.
 * On a first visit it shows the player journey popup; otherwise it spawns the markers and unlocks
 * movement. Button releases dispatch by comparing the button with each UI component. A town pick
 * hands over to GSInitialiseWorldMapPopup, home closes the map, and high-roller travel asks the
 * server before closing the map with that town. SetWorldMapActive pairs marker visibility with
 * movement and is turned off while the wheel, store or popups are up. OnExit drops the UI, wheel,
 * marker and service listeners and stops the music.
 */
using Core;
using Core.Common.Helper;
using Core.Data.PlayerJourney;
using Core.Data.Server.Responses;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.GameStructure;
using Core.Interfaces.HighRoller;
using Core.Interfaces.Social;
using Core.Interfaces.Store.States;
using Core.Interfaces.Transitions;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.PlayerJourney;
using Core.Interfaces.Server;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.UI.Services;
using Core.Interfaces.UI.States;
using Core.Interfaces.WorldMap;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using WorldMap.Interfaces;
using WorldMap.Interfaces.Listeners;

namespace WorldMap.States
{
    public class GSWorldMapMain : BaseState, IWorldMapTownListener, IButtonListener, ITransitionListener, IPlayerJourneyPopupListener, IHighRollerServiceListener, IHighRollerPopupListener, IServerFailureListener
    {
        private readonly IMediator _Mediator;
        private IWorldMapInstance _WorldMapInstance;
        private IWorldMapScene _WorldMapScene;
        private IGameUI _GameUi;
        private IMusicService _MusicService;
        private IMusicData _BackgroundMusic;
        private ICreditWheelScene _CreditWheelScene;
        private IPlayerJourneyPopup _PlayerJourneyPopup;
        private IPlayerJourneyRecord _PlayerJourneyRecord;
        private IHighRollerPopup _HighRollerPopup;
        private IHighRollerService _HighRollerService;
        /// <summary>
        /// True from opening the store until its OnComplete fires; while set, high-roller status
        /// updates do not show the popup.
        /// </summary>
        private bool _StorePopupActive;
        /// <summary>
        /// Set once a travel request is sent and blocks further requests; only a failed server
        /// response clears it.
        /// </summary>
        private bool _HighRollerTravelRequested;

        public GSWorldMapMain(IMediator mediator) : base("GSWorldMapMain")
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _WorldMapInstance = _Mediator.GetService<IWorldMapInstance>();
            _WorldMapScene = _WorldMapInstance.GetScene<IWorldMapScene>();

            _MusicService = _Mediator.GetService<IMusicService>();

            _GameUi = _Mediator.GetService<IGameUI>();
            // Each of these registrations is matched by a DeregisterListener in OnExit.
            _GameUi.Get<IHomeComponent>().RegisterListener(this);
            _GameUi.Get<IBonusWheelComponent>().RegisterListener(this);
            _GameUi.Get<ISettingsComponent>().RegisterListener(this);
            _GameUi.Get<ISocialComponent>().RegisterListener(this);
            _GameUi.Get<IStoreComponent>().RegisterListener(this);
            _GameUi.Get<IHiRollerSideBarComponent>().RegisterListener(this);

            _CreditWheelScene = _Mediator.GetService<ICreditWheelScene>();
            _CreditWheelScene.RegisterListener(this);

            foreach (var marker in _WorldMapScene.GetAll<IWorldMapMarker>())
            {
                marker.RegisterListener(this);
            }

            _BackgroundMusic = _WorldMapScene.Get<IMusicData>(Core.Resources.Music.WorldMapBGM);
            _MusicService.Play(_BackgroundMusic);

            _HighRollerService = _Mediator.GetService<IHighRollerService>();
            _HighRollerService.RegisterListener(this);

            _PlayerJourneyRecord = _Mediator.GetService<IPlayerJourneyRecord>();

            // While the WORLDMAP journey step is incomplete, the markers stay hidden and movement
            // stays off until OnPlayerJourneyStepComplete records the step and reactivates the
            // map.
            if (!_Mediator.GetService<IPlayerJourneyRecord>().IsComplete(PlayerJourneyStep.WORLDMAP))
            {
                _PlayerJourneyPopup = _Mediator.Create<IPlayerJourneyPopup>();
                _PlayerJourneyPopup.RegisterListener(this);

                _PlayerJourneyPopup.Display(PlayerJourneyStep.WORLDMAP);
            }
            else
            {
                _WorldMapScene.SpawnMarkers();
                _WorldMapScene.CanMove = true;
            }
        }

        private void OnSettingsSelected()
        {
            _Mediator.Create<ISettingsState>().Start(_Mediator);
        }

        private void OnFreeCreditReleased()
        {
            _GameUi.ApplyConfiguration(Core.Resources.UIConfigNames.WorldMapBonusWheel);
            // The map stays inactive while the wheel runs; OnTransitionComplete restores it once
            // the credit wheel scene is off screen.
            SetWorldMapActive(false);
            _Mediator.GetService<ICreditWheelService>().StartWheel();
        }

        private void SetWorldMapActive(bool active)
        {
            if (active)
            {
                _WorldMapScene.SpawnMarkers();
            }
            else
            {
                _WorldMapScene.HideMarkers();
            }

            _WorldMapScene.CanMove = active;
        }

        public void OnBackSelect()
        {
            // Closing with no town data and ending the state returns without travelling anywhere.
            _WorldMapInstance.CloseWorldMap(null, null);
            EndState = true;
            
        }

        public void OnTownSelect(string townId)
        {
            // Picks made while the map is still scrolling are ignored, so the state does not end
            // in the middle of a move.
            if (_WorldMapScene.Moving)
            {
                return;
            }

            SetNextGameState(new GSInitialiseWorldMapPopup(townId, _Mediator));
            EndState = true;
        }

        private void OnSocialSelected()
        {
            _Mediator.Create<ISocialState>().Start(_Mediator);
        }

        private void OnStoreSelected()
        {
            // The flag is set before Start so high-roller updates are held back; OnComplete clears
            // it and runs the check again, which may show the popup then.
            _StorePopupActive = true;
            IStoreState state = _Mediator.Create<IStoreState>();
            state.OnComplete += s =>
            {
                _StorePopupActive = false;
                CheckHighRollerPopupRequired();
            };
            state.Start(_Mediator);
        }

        /// <summary>
        /// Forwarding the ID makes both overloads share the Moving guard.
        /// </summary>
        public void OnTownSelect(TownData townData)
        {
            OnTownSelect(townData.ID);
        }

        protected override void OnExit()
        {
            _WorldMapInstance.GetScene<IWorldMapScene>().CanMove = false;

            _MusicService.Stop(true, 0.5f, null);

            _CreditWheelScene.DeregisterListener(this);

            foreach (var marker in _WorldMapScene.GetAll<IWorldMapMarker>())
            {
                marker.DeregisterListener(this);
            }

            _GameUi.Get<IHomeComponent>().DeregisterListener(this);
            _GameUi.Get<IBonusWheelComponent>().DeregisterListener(this);
            _GameUi.Get<ISettingsComponent>().DeregisterListener(this);
            _GameUi.Get<ISocialComponent>().DeregisterListener(this);
            _GameUi.Get<IStoreComponent>().DeregisterListener(this);
            _GameUi.Get<IHiRollerSideBarComponent>().DeregisterListener(this);
            _HighRollerService.DeregisterListener(this);
            base.OnExit();
        }

        public override void Dispose()
        {
            base.Dispose();
            _WorldMapInstance = null;
        }

        public void OnButtonPress(IUIButton button)
        {
        }

        public void OnButtonRelease(IUIButton button)
        {
            // Each branch compares references with a freshly fetched component; a button that
            // matches none of them does nothing.
            if (button == _GameUi.Get<IBonusWheelComponent>())
            {
                OnFreeCreditReleased();
            }
            else if (button == _GameUi.Get<ISettingsComponent>())
            {
                OnSettingsSelected();
            }
            else if (button == _GameUi.Get<IHomeComponent>())
            {
                OnBackSelect();
            }
            else if (button == _GameUi.Get<ISocialComponent>())
            {
                OnSocialSelected();
            }
            else if (button == _GameUi.Get<IStoreComponent>())
            {
                OnStoreSelected();
            }
            else if (button == _GameUi.Get<IHiRollerSideBarComponent>())
            {
                // The side bar travels straight to the service's high-roller town; TravelToTown
                // returns quietly if the ID is empty or unknown.
                TravelToTown(_HighRollerService.GetHighRollerTownId());
            }
        }

        public void OnPlayerJourneyStepComplete(PlayerJourneyStep step)
        {
            _PlayerJourneyRecord.Complete(step);
            SetWorldMapActive(true);
        }

        public void OnServerFailed(IServer server, int failCode, string payload)
        {
        }

        public void OnScreenCovered(ITransition transition)
        {
        }

        public void OnTransitionComplete(ITransition transition)
        {
            // This reacts only to the credit wheel transition ending off screen, meaning it has
            // closed; an opening transition ends with OnScreen true and is skipped. If the
            // high-roller popup shows, the map stays inactive until that popup is dismissed.
            if (_CreditWheelScene == transition && !_CreditWheelScene.OnScreen)
            {
                _MusicService.Play(_BackgroundMusic);
                _GameUi.ApplyConfiguration(Core.Resources.UIConfigNames.WorldMapIdle);
                if (!CheckHighRollerPopupRequired())
                {
                    SetWorldMapActive(true);
                }
            }
        }

        public void OnHighRollerStatusUpdated(bool isHighRoller)
        {
            // This is deferred while the store or wheel is up, because their close paths run the
            // check themselves.
            if (_StorePopupActive || _CreditWheelScene.OnScreen)
            {
                return;
            }
            CheckHighRollerPopupRequired();
        }

        private bool CheckHighRollerPopupRequired()
        {
            // The popup needs a received status update and an incomplete HIGHROLLER_TRAVEL step.
            // Example: update received and step incomplete, so the map is hidden, the popup is
            // shown and true is returned, and the caller leaves the map inactive.
            if (!_HighRollerService.HasUpdated() || _PlayerJourneyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER_TRAVEL))
            {
                return false;
            }
            SetWorldMapActive(false);
            _HighRollerPopup = GlobalCore.Mediator.Create<IHighRollerPopup>();
            _HighRollerPopup.RegisterListener(this);
            _HighRollerPopup.Display("");
            return true;
        }

        public void OnHighRollerPopupDismissed(IHighRollerPopup popup, bool travelConfirmed, string destination)
        {
            popup?.DeregisterListener(this);
            // The step is recorded whichever choice is made, so later checks return false and the
            // popup is not shown again.
            _PlayerJourneyRecord.Complete(PlayerJourneyStep.HIGHROLLER_TRAVEL);
            if (travelConfirmed)
            {
                TravelToTown(destination);
            }
            else
            {
                SetWorldMapActive(true);
            }
        }

        private void TravelToTown(string id)
        {
            if (string.IsNullOrEmpty(id) || _HighRollerTravelRequested)
            {
                return;
            }
            // Travel is limited to towns in the service's HighRollerTownData; td is captured for
            // the server callback.
            if (!_HighRollerService.HighRollerTownData.TryGetValue(id, out TownData td))
            {
                return;
            }
            _HighRollerTravelRequested = true;
            IServer server = _Mediator.GetService<IServer>();
            // On failure the flag is cleared so the button or popup can try again; on success the
            // map closes with td and the state ends.
            server.Town.RequestTownTravel(t =>
            {
                if (!t.Success)
                {
                    _HighRollerTravelRequested = false;
                    return;
                }
                _WorldMapInstance.CloseWorldMap(td, null);
                EndState = true;
            }, id);
        }
    }
}
