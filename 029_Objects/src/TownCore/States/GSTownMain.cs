/*
 * Main town game state. On entry it registers as a listener with every building, the town UI
 * buttons and the credit wheel scene. In towns that are not high-roller towns it also registers
 * with the high-roller service and side bar, then starts the town music. It then either shows a
 * pending player-journey popup or enables the town and checks whether a high-roller travel popup
 * is due. Button, building and travel events end the state after telling the town instance where
 * to go, and _PopupActive blocks input while the store, high-roller or insufficient-funds popup is
 * open. OnExit disables the town, stops the music and undoes the registrations.
 */
using Core.Data.PlayerJourney;
using Core.Data.Server.Town;
using Core.Data.Town;
using Core.Interfaces;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.GameStructure;
using Core.Interfaces.HighRoller;
using Core.Interfaces.PlayerJourney;
using Core.Interfaces.Server;
using Core.Interfaces.Social;
using Core.Interfaces.Store.States;
using Core.Interfaces.Towns.Instance;
using Core.Interfaces.Towns.Objects.Buildings;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Services;
using Core.Interfaces.UI.States;
using Core.Resources;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace TownCore.States
{
    public class GSTownMain : BaseState, IButtonListener, ITransitionListener, IPlayerJourneyPopupListener, IBuildingListener, IHighRollerServiceListener, IHighRollerPopupListener, IInsufficientFundsPopupListener
    {
        private readonly IMediator _Mediator;

        private ITownInstance _TownInstance;
        
        private ICreditWheelScene _CreditWheelScene;

        private IMusicService _MusicService;
        
        private IGameUI _GameUi;

        private IMusicData _BackgroundMusic;

        private IPlayerJourneyRecord _PlayerJourneyRecord;

        private IPlayerJourneyPopup _PlayerJourneyPopup;

        private IHighRollerService _HighRollerService;

        private IHighRollerPopup _HighRollerPopup;

        /// <summary>
        /// Set while the store, high-roller or insufficient-funds popup is open; button releases
        /// and building selections are ignored while it is true. Player-journey popups do not set
        /// it.
        /// </summary>
        private bool _PopupActive;

        /// <summary>
        /// Set when a travel request is sent and never cleared here, so each state instance sends
        /// at most one request.
        /// </summary>
        private bool _HighRollerTravelRequested;

        public GSTownMain(IMediator mediator) : base("GSTownMain") => _Mediator = mediator;

        protected override void OnEnter()
        {
            base.OnEnter();

            _TownInstance = _Mediator.GetService<ITownInstance>();

            _GameUi = _Mediator.GetService<IGameUI>();
            
            foreach (var building in _TownInstance.Buildings) building.RegisterListener(this);

            // The high-roller service is fetched only outside high-roller towns, so the field
            // stays null in a high-roller town. CheckHighRollerPopupRequired returns before it
            // touches the service in that case.
            if (_TownInstance.HighRoller == false)
            {
                _HighRollerService = _Mediator.GetService<IHighRollerService>();
                _HighRollerService.RegisterListener(this);
                _GameUi.Get<IHiRollerSideBarComponent>().RegisterListener(this);
            }

            _GameUi.Get<IWorldComponent>().RegisterListener(this);
            _GameUi.Get<ISettingsComponent>().RegisterListener(this);
            _GameUi.Get<IBonusWheelComponent>().RegisterListener(this);
            _GameUi.Get<ISocialComponent>().RegisterListener(this);
            _GameUi.Get<IStoreComponent>().RegisterListener(this);

            _CreditWheelScene = _Mediator.GetService<ICreditWheelScene>();
            _CreditWheelScene.Visible = true;
            _CreditWheelScene.RegisterListener(this);

            _MusicService = _Mediator.GetService<IMusicService>();
            _BackgroundMusic = _TownInstance.MusicData;
            _MusicService.Play(_BackgroundMusic);

            _PlayerJourneyRecord = _Mediator.GetService<IPlayerJourneyRecord>();

            // The town journey step is shown before the high-roller one. While either popup is up
            // the town stays disabled, until OnPlayerJourneyStepComplete enables it.
            if (!_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.TOWN))
            {
                _PlayerJourneyPopup = _Mediator.Create<IPlayerJourneyPopup>();
                _PlayerJourneyPopup.RegisterListener(this);
                _PlayerJourneyPopup.Display(PlayerJourneyStep.TOWN);

                return;
            }

            if(_TownInstance.HighRoller && !_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER))
            {
                _PlayerJourneyPopup = _Mediator.Create<IPlayerJourneyPopup>();
                _PlayerJourneyPopup.RegisterListener(this);
                _PlayerJourneyPopup.Display(PlayerJourneyStep.HIGHROLLER);

                return;
            }

            _TownInstance.SetEnabled(true);

            CheckHighRollerPopupRequired();
        }

        private void OnSettingsSelected() => _Mediator.Create<ISettingsState>().Start(_Mediator);

        private void OnFreeCreditReleased()
        {
            // The UI switches to the wheel layout before the wheel starts. OnTransitionComplete
            // restores the idle layout once the credit wheel scene has left the screen.
            _GameUi.ApplyConfiguration(_TownInstance.HighRoller ? UIConfigNames.TownIdleHighRollerWheel : UIConfigNames.TownIdleWheel);
            _Mediator.GetService<ICreditWheelService>().StartWheel();
        }
        
        private void OnStoreSelected()
        {
            _PopupActive = true;

            var state = _Mediator.Create<IStoreState>();
            
            // When the store state finishes, the flag is cleared and the high-roller popup that
            // may have been held back is checked again.
            state.OnComplete += s =>
            { 
                _PopupActive = false;
                CheckHighRollerPopupRequired();
            };

            state.Start(_Mediator);
        }

        /// <summary>
        /// This method is public and does not check _PopupActive itself; OnButtonRelease does that
        /// check before calling it.
        /// </summary>
        public void OnWorldMapSelected()
        {
            _TownInstance.TownCompleted(TravelDestination.WORLD);

            EndState = true;
        }

        private void OnSocialSelected() => _Mediator.Create<ISocialState>().Start(_Mediator);        

        public void OnScreenCovered(ITransition transition)
        {
        }

        public void OnTransitionComplete(ITransition transition)
        {
            // Only reacts to the credit wheel scene's own transitions, and only once that scene is
            // off screen.
            if (_CreditWheelScene != transition || _CreditWheelScene.OnScreen) return;

            _GameUi.ApplyConfiguration(_TownInstance.HighRoller ? UIConfigNames.TownIdleHighRoller : UIConfigNames.TownIdle);

            if (_BackgroundMusic != null) _MusicService?.Play(_BackgroundMusic);

            CheckHighRollerPopupRequired();
        }

        /// <summary>
        /// Shows the high-roller popup only when all four conditions hold: the town is not a
        /// high-roller town, the service reports the user as a high roller, the service has
        /// updated, and the travel journey step is not complete. Returns whether it showed the
        /// popup; every caller here ignores the return value.
        /// </summary>
        private bool CheckHighRollerPopupRequired()
        {
            if (_TownInstance.HighRoller == true) return false;
            if (_HighRollerService.IsHighRoller == false) return false;
            if (_HighRollerService.HasUpdated() == false) return false;
            if (_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER_TRAVEL)) return false;

            _PopupActive = true;
            
            _HighRollerPopup = _Mediator.Create<IHighRollerPopup>();
            _HighRollerPopup.RegisterListener(this);
            // A new popup is created on every call that passes the checks; the field keeps only
            // the latest one.
            _HighRollerPopup.Display(string.Empty);

            return true;
        }

        protected override void OnExit()
        {
            base.OnExit();
            
            _TownInstance.SetEnabled(false);

            _MusicService.Stop(true, 0.5F);

            _CreditWheelScene.DeregisterListener(this);
            
            _GameUi.Get<IWorldComponent>().DeregisterListener(this);
            _GameUi.Get<ISettingsComponent>().DeregisterListener(this);
            _GameUi.Get<IBonusWheelComponent>().DeregisterListener(this);
            _GameUi.Get<ISocialComponent>().DeregisterListener(this);
            _GameUi.Get<IStoreComponent>().DeregisterListener(this);

            foreach (var building in _TownInstance.Buildings) building.DeregisterListener(this);
            
            // Mirrors OnEnter, which registered with the high-roller service and side bar only in
            // towns that are not high-roller towns.
            if(_TownInstance.HighRoller) return;
            
            _HighRollerService?.DeregisterListener(this);
            _HighRollerPopup?.DeregisterListener(this);
            _GameUi.Get<IHiRollerSideBarComponent>().DeregisterListener(this);
        }

        public void OnButtonPress(IUIButton button)
        {
        }
        
        public void OnButtonRelease(IUIButton button)
        {
            // Releases are dropped while a popup is open; otherwise input is cleared before the
            // button is dispatched.
            if (_PopupActive == true) return;
            
            InputManager.ClearInput();

            // Each branch compares the button by reference with the UI component of that type; the
            // first match handles the release and returns.
            if(button == _GameUi.Get<IWorldComponent>())
            {
                OnWorldMapSelected();

                return;
            }

            if (button == _GameUi.Get<IBonusWheelComponent>())
            {
                OnFreeCreditReleased();

                return;
            }
            
            if (button == _GameUi.Get<ISettingsComponent>())
            {
                OnSettingsSelected();

                return;
            }
            
            if (button == _GameUi.Get<ISocialComponent>())
            {
                OnSocialSelected();

                return;
            }

            if (button == _GameUi.Get<IStoreComponent>())
            {
                OnStoreSelected();

                return;
            }

            if (button == _GameUi.Get<IHiRollerSideBarComponent>())
            { 
                // An empty or null town id from the service means no travel happens.
                if(_TownInstance.HighRoller == false)
                {
                    var townId = _HighRollerService.GetHighRollerTownId();

                    if (string.IsNullOrEmpty(townId) == false) TravelToHighRollerTown(townId);
                }

                return;
            }
        }
        
        private void TravelToHighRollerTown(string id)
        {
            // The flag stays set even if the server reports failure, so this state instance never
            // retries.
            if (string.IsNullOrEmpty(id) || _HighRollerTravelRequested) return;

            _HighRollerTravelRequested = true;

            // The state ends only inside the server callback, after a successful response.
            _Mediator.GetService<IServer>().Town.RequestTownTravel(t =>
            {
                if(t.Success == false) return;

                _TownInstance.TownCompleted(TravelDestination.TOWN, id);

                EndState = true;
            }, id);
        }
        
        /// <summary>
        /// Marks the step done, enables the town that OnEnter left disabled, then checks for the
        /// high-roller popup. After the town step completes here, the high-roller journey step is
        /// not shown until the state is entered again.
        /// </summary>
        public void OnPlayerJourneyStepComplete(PlayerJourneyStep step) 
        {
            _PlayerJourneyRecord.Complete(step);
            
            _TownInstance.SetEnabled(true);

            CheckHighRollerPopupRequired();
        }

        public void OnHighRollerStatusUpdated(bool isHighRoller)
        {
            // Skips the check in any of these cases: a popup is active, the credit wheel is on
            // screen, the travel step is done, or a player-journey popup was created during this
            // state. That field is never cleared, so the last condition lasts for the rest of the
            // state.
            if (_PopupActive == true || _CreditWheelScene.OnScreen || _PlayerJourneyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER_TRAVEL) || _PlayerJourneyPopup != null) return;

            CheckHighRollerPopupRequired();
        }

        public void OnHighRollerPopupDismissed(IHighRollerPopup popup, bool travelConfirmed, string destination)
        {
            _PopupActive = false;
            
            popup?.DeregisterListener(this);
            // The travel step is completed whether or not travel is confirmed, so the popup is
            // offered only once.
            _PlayerJourneyRecord.Complete(PlayerJourneyStep.HIGHROLLER_TRAVEL);

            if (!travelConfirmed) return;

            TravelToHighRollerTown(destination);
        }

        public void OnBuildingSelected(string id, bool available)
        {
            if (_PopupActive) return;

            if (_TownInstance.SceneMoved) return;

            // Ids starting with G, in any case, go to SLOT and ids starting with H go to HEIST;
            // any other id is ignored. Selections are also ignored while the scene is moving.
            if (id.ToUpperInvariant().StartsWith("G"))
            {
                // An unavailable slot building brings up the insufficient-funds popup only in a
                // high-roller town; elsewhere the selection does nothing.
                if(available)
                {
                    _TownInstance.TownCompleted(TravelDestination.SLOT, id);

                    EndState = true;
                }
                else if(_TownInstance.HighRoller)
                {
                    _PopupActive = true;

                    var popup = _Mediator.Create<IInsufficientFundsPopup>();
                    popup.RegisterListener(this);
                    popup.Display();
                }
            }
            else if (id.ToUpperInvariant().StartsWith("H"))
            {
                if (available)
                {
                    // An unavailable heist building does nothing.
                    _TownInstance.TownCompleted(TravelDestination.HEIST, id);

                    EndState = true;
                }
            }
        }

        public void OnInsufficientFundsPopupDismissed(IInsufficientFundsPopup popup)
        {
            _PopupActive = false;
            popup.DeregisterListener(this);
            // If the popup asked for the store, OnStoreSelected opens it and sets _PopupActive
            // again.
            if(popup.StoreRequested) OnStoreSelected();
        }
    }
}
