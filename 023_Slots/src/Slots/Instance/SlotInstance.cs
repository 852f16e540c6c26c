/*
 * Runs one slot session, from loading the player's data through each spin to leaving for the town.
 * Start requests progression, credit and stakes in parallel, and only when all three replies have
 * arrived does it restore the saved stake and call PostStart, which hooks up the UI buttons and
 * the slot interface. Slot state changes then drive each round: entering SPINNING charges the bet
 * locally, and returning to READY either runs the level-up chain of popups or GameRoundCompleted.
 * _PlayingSlot locks the UI buttons during a round, while popups turn _SlotInput.InputEnabled off
 * and their callbacks turn it back on. Registered ISlotCompleteListeners get OnSlotComplete when
 * the player presses home, an error occurs or high-roller travel succeeds.
 */
using System;
using System.Collections.Generic;
using Core.Data.PlayerJourney;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Slots;
using Core.Data.Town;
using Core.Data.Web.ActionEvents;
using Core.Interfaces;
using Core.Interfaces.Credit;
using Core.Interfaces.GameStructure;
using Core.Interfaces.HighRoller;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.PlayerJourney;
using Core.Interfaces.Server;
using Core.Interfaces.Server.User;
using Core.Interfaces.Slots;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.Slots.Web;
using Core.Interfaces.Social;
using Core.Interfaces.Store;
using Core.Interfaces.Store.States;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.UI.Services;
using Core.Interfaces.UI.States;
using Core.Resources;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Newtonsoft.Json;

namespace Slots.Instance
{
    public class SlotInstance : Kraken.Core.Object, Core.Interfaces.UI.Listeners.IButtonListener, Core.Interfaces.Slots.ISlotInstance, ISlotStateListener, ISlotListener, ISlotStakeListener, ISlotWinListener, ISlotCreditListener, ISlotActionListener, IServerUserCreditListener, IServerUserListener, IPopupDismissedListener, IHighRollerPopupListener, IHighRollerServiceListener, ITransitionListener
    {
        /// <summary>
        /// Each notification loop walks this list from the end. RegisterListener keeps duplicates
        /// out, so each listener is called once per event.
        /// </summary>
        private readonly List<Core.Interfaces.Slots.ISlotCompleteListener> _Listeners = new List<Core.Interfaces.Slots.ISlotCompleteListener>();
        /// <summary>
        /// Set by StartGameRound and cleared by GameRoundCompleted. While it is true, button
        /// releases are ignored and high-roller status updates show no popup.
        /// </summary>
        private bool _PlayingSlot;
        private List<IUIButton> _UIButtons;
        /// <summary>
        /// Each of these holds the screen opened by its button. The completion handlers reset them
        /// to null, so a later press can open a new one and only one of each is open at a time.
        /// </summary>
        private ISettingsState _Settings;
        private ISocialState _Social;
        private IStoreState _Store;
        /// <summary>
        /// Unlike the states above, this is cleared in OnTransitionComplete once the wheel scene
        /// has left the screen.
        /// </summary>
        private ICreditWheelService _BonusWheel;

        /// <summary>
        /// Caches the five buttons so DeregisterUI removes the same instances that were registered
        /// here.
        /// </summary>
        private void RegisterUI()
        {
            var ui = Mediator.GetService<IGameUI>();
            _UIButtons = new List<IUIButton>()
            {
                ui.Get<IHomeComponent>(), ui.Get<ISettingsComponent>(), ui.Get<ISocialComponent>(), ui.Get<IStoreComponent>(), ui.Get<IBonusWheelComponent>()
            };

            for (var i = _UIButtons.Count - 1; i >= 0; i--) { _UIButtons[i].RegisterListener(this); }
        }

        private void DisposeUI() { DeregisterUI(); }

        /// <summary>
        /// Also reached from Dispose, which can run before PostStart has called RegisterUI.
        /// </summary>
        private void DeregisterUI()
        {
            // Null until RegisterUI has run, so disposing early is a no-op here.
            if (_UIButtons == null) { return; }

            for (var i = _UIButtons.Count - 1; i >= 0; i--) { _UIButtons[i].DeregisterListener(this); }
        }

        /// <summary>
        /// Presses do nothing; all button actions run on release.
        /// </summary>
        public void OnButtonPress(IUIButton button) { }

        public void OnButtonRelease(IUIButton button)
        {
            // No navigation or overlay screen can open while a round is in progress.
            if (_PlayingSlot) { return; }

            if (button == _GameUi.Get<IHomeComponent>())
            {
                // Any open no-credit popup is torn down before the listeners are told to go back
                // to the town. The null-conditional calls make this harmless when no popup is
                // open.
                _NoCreditMessage?.DeregisterListener(this);
                _NoCreditMessage?.Dispose();
                _NoCreditMessage = null;

                for (var i = _Listeners.Count - 1; i >= 0; i--) { _Listeners[i].OnSlotComplete(TravelDestination.TOWN); }
            }
            else if (button == _GameUi.Get<IBonusWheelComponent>())
            {
                // A null field evaluates to false, so the press goes ahead. A wheel that exists
                // but is not complete makes the press return early.
                if (!_BonusWheel?.IsComplete ?? false) { return; }

                _GameUi.ApplyConfiguration(UIConfigNames.SlotBonusWheel);

                // A fresh service is taken on each use. Listening to its WheelScene is what lets
                // OnTransitionComplete learn when the wheel closes.
                _BonusWheel = Mediator.GetService<ICreditWheelService>();
                _BonusWheel.WheelScene.RegisterListener(this);
                _BonusWheel.StartWheel();
            }
            else if (button == _GameUi.Get<ISettingsComponent>())
            {
                // Same guard as the wheel: a settings screen that is still running blocks a second
                // one.
                if (!_Settings?.IsComplete ?? false) { return; } _Settings = Mediator.Create<ISettingsState>();
                _Settings.OnCompleted += s => { _Settings = null; }; _Settings.Start(Mediator);
            }
            else if (button == _GameUi.Get<ISocialComponent>())
            {
                if (!_Social?.IsComplete ?? false) { return; } _Social = Mediator.Create<ISocialState>(); _Social.OnComplete += s => { _Social = null; };
                _Social.Start(Mediator);
            }
            else if (button == _GameUi.Get<IStoreComponent>())
            {
                // When the store closes, input stays off until the high-roller check finishes. It
                // then comes back only if the player can afford the minimum bet.
                if (!_Store?.IsComplete ?? false) { return; } _Store = Mediator.Create<IStoreState>();
                _Store.OnComplete += s => {

                                          _Store = null;
                                          _SlotInput.InputEnabled = false;
                                          ShowHighRollerTravelPopup(() => { _SlotInput.InputEnabled = HasEnoughCredit; });
                                      }; _Store.Start(Mediator);
            }
        }

        /// <summary>
        /// For example, Coins 500 with MinBet 1000 gives false, which is what triggers the
        /// no-credit popup and disabled input.
        /// </summary>
        private bool HasEnoughCredit => CreditData.Coins >= StakeData.MinBet;

        public IMediator Mediator { get; private set; }
        public string Id { get; set; }
        public string TownId { get; set; }
        public bool AutoplaysActive { get; set; }
        public StakeData StakeData { get; set; }
        public UserCreditData CreditData { get; set; }
        public UserProgressionData ProgressionData { get; set; }

        private const string PLAYER_CURRENT_STAKE_KEY = "PlayerCurrentStake";
        /// <summary>
        /// With a DefaultBet of 200, a win of 2000 or more counts as a big win in OnWin.
        /// </summary>
        private const int BIG_WIN_MULTIPLIER = 10;

        /// <summary>
        /// Loaded lazily by SaveCurrentStake from the value stored under PLAYER_CURRENT_STAKE_KEY.
        /// </summary>
        private PlayerStake _PlayerStake;

        private ISlotInterface _SlotInterface;
        private ISlotMessenger _SlotMessageHandler;
        private LevelUpProcess _LevelUp;
        private INoCreditMessage _NoCreditMessage;
        private SlotState _CurrentState;
        private IGameUI _GameUi;
        private ISlotInput _SlotInput;
        private IPlayerJourneyRecord _PlayerJourneyRecord;
        private IHighRollerService _HighRollerService;
        private Action _OnHighRollerPopupDismissed;
        /// <summary>
        /// Prestige status captured at Start and again on each READY. It picks which XP counter a
        /// bet reduces, and ShowXpPlusPlayerJourney compares it with the current status to see if
        /// prestige was just reached.
        /// </summary>
        private bool _WasPrestige;

        [System.Serializable]
        private class PlayerStake
        {
            public long CurrentStake;

            public PlayerStake(Kraken.Core.Assets.PackageData.ParsedPackage package) { CurrentStake = package.GetValue<long>(nameof(CurrentStake)); }

            public Sbatman.Serialize.Packet ToPacket()
            {
                var data = new Kraken.Core.Assets.PackageData.ParsedPackage(PLAYER_CURRENT_STAKE_KEY);
                data.Add(nameof(CurrentStake), CurrentStake.ToString());
                return data.ToPacket();
            }
        }

        /// <summary>
        /// On the first call it loads the stored stake, or starts from an empty package. A null
        /// argument only loads and writes back the stored value, while a value overwrites it before
        /// it is saved.
        /// </summary>
        private void SaveCurrentStake(long? currentStake)
        {
            if (_PlayerStake == null)
            {
                var packet = DataManager.GetGameValue(PLAYER_CURRENT_STAKE_KEY) as Sbatman.Serialize.Packet;
                _PlayerStake = new PlayerStake(packet?.ToParsedPackage() ?? new Kraken.Core.Assets.PackageData.ParsedPackage(PLAYER_CURRENT_STAKE_KEY));
            }

            if (currentStake != null) { _PlayerStake.CurrentStake = currentStake.Value; }

            DataManager.SetGameValue(PLAYER_CURRENT_STAKE_KEY, _PlayerStake.ToPacket());
        }

        /// <summary>
        /// Input stays disabled until PostStart, because bets need the stake and credit data that
        /// arrive asynchronously.
        /// </summary>
        public void Start(IMediator mediator, string id, string townID)
        {
            Id = id; TownId = townID; Mediator = mediator;

            _PlayerJourneyRecord = Mediator.GetService<IPlayerJourneyRecord>();
            _GameUi = Mediator.GetService<IGameUI>();

            _HighRollerService = Mediator.GetService<IHighRollerService>();
            _HighRollerService.RegisterListener(this);

            _SlotInterface = Mediator.GetService<ISlotInterface>();
            _SlotMessageHandler = Mediator.GetService<ISlotMessenger>();
            _SlotInput = Mediator.GetService<ISlotInput>();
            _SlotInput.InputEnabled = false;
            // The argument is true when the master volume is zero or below; the music toggle uses
            // the music category volume the same way.
            _SlotMessageHandler.ToggleSound(!(Kraken.Core.Audio.AudioService.Instance.GetMasterVolume() > 0));
            _SlotMessageHandler.ToggleMusic(!(Kraken.Core.Audio.AudioService.Instance.GetCategoryVolume(Kraken.Core.Audio.AudioService.Category.MUSIC) > 0));

            var count = 0;
            // Counts finished replies. Only the third one, in any order, continues, so StakeData,
            // CreditData and ProgressionData are all set before PostStart.
            Action completeOne = () => { if (++count < 3)
                                         {
                                             return;
                                         }

                                         // Passing null only loads the saved stake into
                                         // _PlayerStake.
                                         SaveCurrentStake(null);
                                         // A stored stake of 0 is treated as "none saved", so the
                                         // server's CurrentBet is kept.
                                         if (_PlayerStake.CurrentStake != 0)
                                         {
                                             StakeData.CurrentBet = _PlayerStake.CurrentStake;
                                         }

                                         PostStart(); };

            Mediator.GetService<IServer>().User.GetUserProgression(s => { ProgressionData = s; _WasPrestige = s.IsPrestige(); completeOne(); }, true);
            Mediator.GetService<IServer>().User.GetUserCredit(s => { CreditData = s; completeOne(); }, true);
            Mediator.GetService<IServer>().Slot.GetSlotStakes(s => { StakeData = s; completeOne(); }, id, true);
        }

        /// <summary>
        /// Must run after all three data requests, since it reads StakeData, CreditData and the
        /// slot state.
        /// </summary>
        private void PostStart()
        {
            RegisterUI();
            _SlotInput.InputEnabled = true;
            _SlotInterface.RegisterListener(this);

            // Clamps the bet up to the minimum. For example, a CurrentBet of 50 with MinBet 100
            // becomes 100.
            var bet = System.Math.Max(StakeData.CurrentBet, StakeData.MinBet);
            StakeData.CurrentBet = bet;
            _SlotMessageHandler.SetStake(bet);
            _CurrentState = _SlotInterface.CurrentState;

            // A slot already in ERROR sends the listeners straight back to the town.
            if (_CurrentState == SlotState.ERROR) { OnErrorOccured(); return; }

            if (_CurrentState == SlotState.READY || _CurrentState == SlotState.PRE_READY)
            {
                // The popup disables input. The idle UI is applied even in PRE_READY so the home
                // and store buttons are shown.
                if (!HasEnoughCredit)
                {
                    ShowNoCreditPopup();
                    _GameUi.ApplyConfiguration(UIConfigNames.SlotIdle);

                    return;
                }

                // PRE_READY with enough credit leaves the UI configuration unchanged.
                if (_CurrentState == SlotState.READY) { _GameUi.ApplyConfiguration(UIConfigNames.SlotIdle); }
            } 
            else { StartGameRound(false); }
            
        }

        private void StartGameRound(bool startOfSpin)
        {
            _PlayingSlot = true;
            // Drops any pending timed callbacks in this class's group before the round starts.
            Kraken.Core.Events.TimedCallbackManager.CancelGroup(nameof(SlotInstance));

            // Only a real spin start charges the bet locally. For example, Coins 1000 and
            // XpRemaining 250 with a bet of 100 become 900 and 150, while the credit display
            // counts down over 0.5 seconds.
            if (startOfSpin)
            {
                _GameUi.ApplyConfiguration(UIConfigNames.SlotActive);
                _GameUi.Get<IXpComponent>().IncreaseXP(StakeData.CurrentBet);
                _GameUi.Get<ICreditComponent>().AddCredit(-StakeData.CurrentBet, System.TimeSpan.FromSeconds(0.5));
                CreditData.Coins -= StakeData.CurrentBet;

                if (_WasPrestige) { ProgressionData.PrestigeXPRemaining -= System.Math.Abs(StakeData.CurrentBet); }
                else { ProgressionData.XpRemaining -= System.Math.Abs(StakeData.CurrentBet); }
            }

            // Checks only the XP counter that matches _WasPrestige.
            var levelIncoming = (!_WasPrestige && ProgressionData.XpRemaining <= 0) || (_WasPrestige && ProgressionData.PrestigeXPRemaining <= 0);

            if (startOfSpin & levelIncoming)
            {
                _SlotMessageHandler.NotifyLevelUp();
            }

            // Autoplay is stopped whenever a level-up is due, including in rounds resumed from
            // PostStart.
            if (levelIncoming && _SlotInterface.IsAutoplay)
            {
                _SlotMessageHandler.StopAutoplays();
            }

            // The bet is saved every round, so the next session starts at the same stake.
            SaveCurrentStake(StakeData.CurrentBet);
        }

        /// <summary>
        /// Only one popup exists at a time. Input stays off until OnPopupDismissed turns it back
        /// on.
        /// </summary>
        private void ShowNoCreditPopup()
        {
            if (_NoCreditMessage != null) { return; }

            _SlotInput.InputEnabled = false;

            _NoCreditMessage = Mediator.Create<INoCreditMessage>();
            _NoCreditMessage.Visible = true;
            _NoCreditMessage.SetMediator(Mediator);
            _NoCreditMessage.SetStakeRetriever(() => StakeData);
            _NoCreditMessage.SetUserCreditRetriever(() => CreditData);
            _NoCreditMessage.RegisterListener(this);
            // The store request goes through OnButtonRelease, so its checks on _PlayingSlot and an
            // already open store still apply.
            _NoCreditMessage.OnStoreRequested += s => { var store = _GameUi.Get<IStoreComponent>(); OnButtonRelease(store); };
            _NoCreditMessage.Display();
        }

        public void OnDataUpdated(UserCreditData credit) { CreditData = credit; }

        /// <summary>
        /// Every registered listener is sent to the town, starting from the last one registered.
        /// </summary>
        public void OnErrorOccured() { for (var i = _Listeners.Count - 1; i >= 0; i--) { _Listeners[i].OnSlotComplete(TravelDestination.TOWN); } }

        public void OnCreditUpdated(long credit) { CreditData.Coins = credit; }

        /// <summary>
        /// The win is added to the credit display over 0.5 seconds. Wins of at least ten times
        /// DefaultBet also count a rating event.
        /// </summary>
        public void OnWin(long win)
        {
            Mediator.GetService<IGameUI>().Get<ICreditComponent>().AddCredit(win, System.TimeSpan.FromSeconds(0.5), true);

            if (win >= StakeData.DefaultBet * BIG_WIN_MULTIPLIER)
            {
                Core.GlobalCore.Mediator.GetService<IRatingService>().IncrementEvents();
            }
        }

        /// <summary>
        /// Stake changes are saved immediately rather than waiting for the next spin.
        /// </summary>
        public void OnStakesChanged(long current)
        {
            StakeData.CurrentBet = current;
            SaveCurrentStake(StakeData.CurrentBet);
        }

        public void OnSlotStateChanged(SlotState previousState, SlotState currentState)
        {
            _CurrentState = currentState;

            if (currentState == SlotState.ERROR) { OnErrorOccured(); return; }

            // Leaving READY or PRE_READY for SPINNING is the start of a paid spin.
            if ((previousState == SlotState.READY || previousState == SlotState.PRE_READY) && currentState == SlotState.SPINNING)
            {
                StartGameRound(true);
                return;
            }

            // This branch reads XpRemaining whatever the prestige status is. A direct
            // SPINNING-to-READY change also lands here, so the READY branch below runs only when
            // READY follows another state such as WINS.
            if (previousState == SlotState.SPINNING && currentState != SlotState.WINS)
            {
                if (ProgressionData.XpRemaining <= 0) { _SlotMessageHandler.StopAutoplays(); }
            }

            else if (currentState == SlotState.READY)
            {
                // Captured before the level-up runs, so ShowXpPlusPlayerJourney can compare it
                // with the status after the level-up.
                _WasPrestige = ProgressionData.IsPrestige();

                if (ProgressionData.ExpRemaining() <= 0)
                {
                    _SlotMessageHandler.StopAutoplays();

                    // A level-up already in progress is not started twice.
                    if (_LevelUp != null) { return; }
                    _SlotInput.InputEnabled = false;
                    _LevelUp = new LevelUpProcess(this);
                    // After the level-up, the XP bar is switched if its prestige look disagrees
                    // with the data. The new-city, XP-plus and high-roller steps then run in turn,
                    // each calling the next only after its popup completes or is skipped.
                    _LevelUp.OnComplete += s => {
                                                    _LevelUp = null;
                                                    var xpComponent = Mediator.GetService<IGameUI>().Get<IXpComponent>();

                                                    if (ProgressionData.IsPrestige() != xpComponent.IsPrestiged)
                                                    {
                                                        xpComponent.AnimatePrestige(ProgressionData.IsPrestige());
                                                    }

                                                    ShowNewCityPlayerJourney(() => ShowXpPlusPlayerJourney(() => ShowHighRollerTravelPopup(() =>
                                                        {
                                                            Core.GlobalCore.Mediator.GetService<IRatingService>().IncrementEvents();
                                                            GameRoundCompleted();
                                                        })));
                                                }; _LevelUp.Start();
                }
                else { GameRoundCompleted(); }
            }
        }

        /// <summary>
        /// Skipped once the step is complete. Otherwise credit is fetched again, and the popup
        /// appears only if the player has at least one town unlock.
        /// </summary>
        private void ShowNewCityPlayerJourney(Action onComplete = null)
        {
            if (_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.NEWCITY)) { onComplete?.Invoke(); return; }

            Mediator.GetService<IServer>().User.GetUserCredit(credit => {

                                                                  CreditData = credit;

                                                                  if (CreditData.TownUnlocks > 0)
                                                                  {
                                                                      var journey = Mediator.Create<IPlayerJourneyPopup>();
                                                                      journey.OnStepComplete += step => { _PlayerJourneyRecord.Complete(step); onComplete?.Invoke(); };
                                                                      journey.Display(PlayerJourneyStep.NEWCITY);
                                                                  }
                                                                  else { onComplete?.Invoke(); }
                                                              }, true);
        }

        /// <summary>
        /// Shown when this round moved the player from not prestiged to prestiged and the XPPLUS
        /// step has not yet been completed.
        /// </summary>
        private void ShowXpPlusPlayerJourney(Action onComplete = null)
        {
            if (!_WasPrestige && ProgressionData.IsPrestige())
            {
                if (!_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.XPPLUS))
                {
                    var journey = Mediator.Create<IPlayerJourneyPopup>();
                    journey.OnStepComplete += step => { _PlayerJourneyRecord.Complete(step); onComplete?.Invoke(); };
                    journey.Display(PlayerJourneyStep.XPPLUS);
                }
                else { onComplete?.Invoke(); }
            }
            else { onComplete?.Invoke(); }
        }

        /// <summary>
        /// Shows the travel popup only when the service has updated, the player is a high roller
        /// and the step is not done. onComplete goes to the popup, and input is re-enabled by
        /// OnHighRollerPopupDismissed, while the skip path calls it directly and also accepts null.
        /// </summary>
        private void ShowHighRollerTravelPopup(Action onComplete)
        {
            if (_HighRollerService.HasUpdated() && _HighRollerService.IsHighRoller && !_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER_TRAVEL))
            {
                _SlotInput.InputEnabled = false;
                _SlotMessageHandler.StopAutoplays();

                var popup = Mediator.Create<IHighRollerPopup>();
                popup.RegisterListener(this);
                popup.Display("", onComplete);
            }
            else { onComplete?.Invoke(); }
        }

        /// <summary>
        /// Ends the round: any leftover level-up is stopped, game input is unlocked, the buttons
        /// are unlocked and the idle UI is restored.
        /// </summary>
        private void GameRoundCompleted()
        {
            _LevelUp?.Stop();
            _LevelUp = null;
            _SlotMessageHandler.UnlockGameInput();
            _SlotInput.InputEnabled = true;
            _PlayingSlot = false;
            _GameUi.ApplyConfiguration(UIConfigNames.SlotIdle);

            // Input stays off here. Within this class, OnHighRollerStatusUpdated and the popup
            // dismissal are what turn it back on afterwards.
            if (BecomeHighRollerExpected() && !_PlayerJourneyRecord.IsComplete(PlayerJourneyStep.HIGHROLLER_TRAVEL))
            {
                _SlotMessageHandler.StopAutoplays();
                _SlotInput.InputEnabled = false;
                Mediator.GetService<IServer>().User.GetUserCredit(s => { CreditData = s; }, true);
            }
            else if (!HasEnoughCredit)
            {
                _SlotInput.InputEnabled = false;
                Mediator.GetService<IServer>().User.GetUserCredit(s => { CreditData = s; if (!HasEnoughCredit) { ShowNoCreditPopup(); } else { _SlotInput.InputEnabled = true; } }, true);
            }
        }

        /// <summary>
        /// For example, Coins 2000 against CreditThreshold 1000, Level 10 against LevelThreshold 5,
        /// and not yet a high roller gives true.
        /// </summary>
        private bool BecomeHighRollerExpected()
        {
            return CreditData.Coins >= _HighRollerService.CreditThreshold && ProgressionData.Level >= _HighRollerService.LevelThreshold && !_HighRollerService.IsHighRoller;
        }

        /// <summary>
        /// All action types are received, but OnAction only acts on AUTOPLAY.
        /// </summary>
        public ActionType ActionTypeFilter => ActionType.ALL;

        public void OnAction(ActionType actionType, string json)
        {
            if (actionType == ActionType.AUTOPLAY)
            {
                var data = JsonConvert.DeserializeObject<AutoplayData>(json);

                AutoplaysActive = data.AutoplayActive;
            }
        }

        public void RegisterListener(Core.Interfaces.Slots.ISlotCompleteListener listener)
        {
            if (!_Listeners.Contains(listener)) { _Listeners.Add(listener); }
        }

        public void DeregisterListener(Core.Interfaces.Slots.ISlotCompleteListener listener)
        { if (_Listeners.Contains(listener)) { _Listeners.Remove(listener); } }

        /// <summary>
        /// Only the no-credit popup is handled. The field is released so ShowNoCreditPopup can
        /// create a new one, and input is re-enabled.
        /// </summary>
        public void OnPopupDismissed(IPopup popup)
        {
            if (popup == _NoCreditMessage)
            {
                _NoCreditMessage.DeregisterListener(this);
                _NoCreditMessage = null;
                _SlotInput.InputEnabled = true;
            }
        }

        /// <summary>
        /// Assumes Start has run, since _HighRollerService is used without a null check.
        /// </summary>
        public override void Dispose()
        {
            DisposeUI();
            _Listeners.Clear();
            _PlayerStake = null;
            _LevelUp?.Dispose();
            _SlotInterface?.DeregisterListener(this);
            _HighRollerService.DeregisterListener(this);
        }

        /// <summary>
        /// The step is marked complete whatever the choice, so the popup is not offered again.
        /// </summary>
        public void OnHighRollerPopupDismissed(IHighRollerPopup popup, bool travelConfirmed, string destination)
        {
            popup?.DeregisterListener(this);

            _PlayerJourneyRecord.Complete(PlayerJourneyStep.HIGHROLLER_TRAVEL);

            if (travelConfirmed)
            {
                Mediator.GetService<IServer>().Town.RequestTownTravel(response => {
                                                                          // A failed travel request leaves the player in the
                                                                          // slot with input enabled again. A successful one
                                                                          // passes the destination to each listener.
                                                                          if (!response.Success) { _SlotInput.InputEnabled = true; }
                                                                          else
                                                                          {
                                                                              for (var i = _Listeners.Count - 1; i >= 0; i--) { _Listeners[i].OnSlotComplete(TravelDestination.TOWN, destination); }
                                                                          }
                                                                      }, destination);
            }
            else { _SlotInput.InputEnabled = true; }
        }

        /// <summary>
        /// The popup is held back while the bonus wheel is on screen, the store is open, a round is
        /// playing, or the player is not a high roller.
        /// </summary>
        public void OnHighRollerStatusUpdated(bool isHighRoller)
        {
            if (_BonusWheel?.WheelScene?.OnScreen ?? false) { return; }
            if (!_Store?.IsComplete ?? false) { return; }
            if (_PlayingSlot) { return; }
            if (!isHighRoller) { return; }

            ShowHighRollerTravelPopup(() => { _SlotInput.InputEnabled = true; });
        }

        public void OnScreenCovered(ITransition transition) { }

        /// <summary>
        /// Only this class's wheel scene is registered here, so this acts when that scene has
        /// finished leaving the screen. Input is enabled again only if the high-roller popup is
        /// shown and then dismissed.
        /// </summary>
        public void OnTransitionComplete(ITransition transition)
        {
            if (_BonusWheel.WheelScene == transition && !_BonusWheel.WheelScene.OnScreen)
            {
                _GameUi.ApplyConfiguration(UIConfigNames.SlotIdle);
                _BonusWheel.WheelScene.DeregisterListener(this);
                _BonusWheel = null;

                ShowHighRollerTravelPopup(null);
            }
        }
    }
}
