using Core.Common.Assets;
using Core.Common.Objects.Data;
using Core.Data;
using Core.Data.GameEvents;
using Core.Data.PlayerJourney;
using Core.Data.Server;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Slots;
using Core.Data.Web.ActionEvents;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Slot;
using Core.Interfaces.Server.User;
using Core.Interfaces.Server.Content;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.Slots.Web;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Resources;
using Kraken.Core.Events;
using Kraken.Core.Input;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Core.Common.Transitions
{
    /// <summary>
    /// The primary transition from town to slot
    /// </summary>
    public class TownToSlotTransition : ITownToSlotTransition, ILoadingTransitionListener, ISlotListener, ISlotMessageListener, ISlotStateListener, ISlotStakeListener, ISlotActionListener
    {
        /// <summary>
        /// The mediator used by the transition
        /// </summary>
        private IMediator _Mediator;

        /// <summary>
        /// Whether or not the session has been created yet
        /// </summary>
        private bool _SessionStarted;
        /// <summary>
        /// The stake data for this slot
        /// </summary>
        private StakeData _StakeData;
        /// <summary>
        /// The stake value if received before stake data
        /// </summary>
        private long _StakeBeforeStakeData;
        /// <summary>
        /// The credit data for this player
        /// </summary>
        private UserCreditData _CreditData;
        /// <summary>
        /// The progression data for the player
        /// </summary>
        private UserProgressionData _ProgressionData;
        /// <summary>
        /// Whether or not the slot state has become active (not loading or empty)
        /// </summary>
        private SlotState _SlotState;
        /// <summary>
        /// Whether or not slot assets have loaded yet
        /// </summary>
        private bool _AssetsLoaded;
        /// <summary>
        /// Whether or not a comnplete animation is in progress
        /// </summary>
        private bool _CompleteAnimationInProgress;

        /// <summary>
        /// The loading transition
        /// </summary>
        private ILoadingTransition _Loading;

        /// <summary>
        /// The slot id we're transitioning too
        /// </summary>
        private string _SlotId;
        /// <summary>
        /// The nrgs id we're transitioning too
        /// </summary>
        private string _NrgsId;
        /// <summary>
        /// The town id we were in
        /// </summary>
        private string _TownId;
        /// <summary>
        /// The message handler for messages from the client
        /// </summary>
        private ISlotMessenger _SlotMessageHandler;
        /// <summary>
        /// The actual slot being entered
        /// </summary>
        private ISlotInterface _Slot;
        /// <summary>
        /// Whether or not the slot has been entered and this is not DnA behaviour
        /// </summary>
        private bool _SlotEntered;

        /// <summary>
        /// Start the transition from town to slot
        /// </summary>
        /// <param name="mediator">The mediator to be used by the transition</param>
        /// <param name="slotId">The id of the slot to be loaded upon transition completion</param>
        /// <param name="nrgsId">The nrgs id of the slot to be loaded upon transition completion</param>
        /// <param name="townId">The town id of the town we are transiting away from</param>
        public void Start(IMediator mediator, string slotId, string nrgsId, string townId)
        {
            // Stores the ids, registers with the slot and the messenger, then starts the loading
            // screen. Registration comes first so that no slot callbacks are missed.
            _TownId = townId;
            _NrgsId = nrgsId;
            _SlotId = slotId;
            _Mediator = mediator;

            _Slot = _Mediator.GetService<ISlotInterface>();
            _Slot.RegisterListener(this);

            _SlotMessageHandler = _Mediator.GetService<ISlotMessenger>();
            _SlotMessageHandler.RegisterListener(this);

            _Loading = mediator.Create<ILoadingTransition>();
            _Loading.RegisterListener(this);

            // Start calls OnLoadStartComplete synchronously, and that is where all requests are
            // issued.
            _Loading.Start(mediator);

            // The timeout starts here and is restarted by every CheckCanProgress call. It fires
            // only after two minutes with no progress events.
            StartTimeoutErrorCallback();
        }
        private void StartTimeoutErrorCallback()
        {
            // Cancelling the group first keeps a single pending timeout, so each restart gives a
            // fresh two minutes.
            TimedCallbackManager.CancelGroup("TownToSlotTransition", false);
            new TimedCallback(TimeSpan.FromMinutes(2), OnErrorOccured, "TownToSlotTransition", TimedCallback.CallbackLevel.Engine);
        }
        /// <summary>
        /// Dispose the transition
        /// </summary>
        public void Dispose()
        {
            // Both services are deregistered unconditionally, which relies on Start having set
            // _Slot and _SlotMessageHandler.
            _Slot.DeregisterListener(this);
            _SlotMessageHandler.DeregisterListener(this);

            //Dispose of loading screen
            _Loading?.DeregisterListener(this);
            _Loading?.Dispose();
            // Clearing _Loading means a second Dispose skips the loading screen.
            _Loading = null;

            InputManager.ToggleInputLock(false);
        }

        /// <summary>
        /// Called when the load screen has arrived
        /// </summary>
        /// <param name="transition">The loading transition finished</param>
        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            // Input stays locked from here until Dispose releases it, on both success and failure.
            InputManager.ToggleInputLock(true);
            _SessionStarted = false;

            IServerSlot slots = _Mediator.GetService<IServer>().Slot;
            slots.GetSlotStakes(OnStakesReceived, _SlotId, false);

            IServerUser users = _Mediator.GetService<IServer>().User;
            users.GetUserCredit(OnCreditReceived);
            users.GetUserProgression(OnProgressionReceived);

            IServer server = _Mediator.GetService<IServer>();
            // The URL callback loads the game into the messenger. The slot then reports its
            // progress through OnSlotStateChanged and OnAction.
            server.Slot.GetSlotGameURL(_SlotId, server.IsStaging(), x =>
            {
                OnUrlReceived(x.GameURL);
            });

            server.Slot.StartSlotSession(_NrgsId, OnSessionStarted);

            IServerContent loader = _Mediator.GetService<IServer>().Content;

            IPlayerJourneyRecord record = _Mediator.GetService<IPlayerJourneyRecord>();
            bool playerJourneySlotsComplete = record.IsComplete(PlayerJourneyStep.SLOT);
            bool playerJourneyNewCityComplete = record.IsComplete(PlayerJourneyStep.NEWCITY);
            bool playerJourneyXPPlusComplete = record.IsComplete(PlayerJourneyStep.XPPLUS);

            Tuple<string, string> slotPlayerJourneyPack = null;
            Tuple<string, string> newCityPlayerJourneyPack = null;
            Tuple<string, string> xpplusPlayerJourneyPack = null;

            // The serialised version is attached only to the player journey packs. The base packs
            // use PackData.
            int version = (new Version(_Mediator.GetService<IVersionHandler>().GetVersion())).SerialiseVersion();
            DownloadTracker downloadTracker = new DownloadTracker(loader);
            downloadTracker.AddPack(new[]
            {
                new DownloadTracker.PackData("Content/Graphics/Slots.pack", "Slots"),
                new DownloadTracker.PackData("Content/XML/XSlots.pack", "XSlots"),
                new DownloadTracker.PackData("Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
                new DownloadTracker.PackData("Content/XML/XHighRollerPopup.pack", "XHighRollerPopup")
            });

            // A journey pack is added only for a step the player has not completed. The same flags
            // decide the load list after download, so the two lists stay matched.
            if (!playerJourneySlotsComplete)
            {
                slotPlayerJourneyPack = new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesSlot.pack",
                    "PlayerJourneyPagesSlot");
                downloadTracker.AddPack(new Tuple<string, string, int>(slotPlayerJourneyPack.Item1,
                    slotPlayerJourneyPack.Item2, version));
            }

            if (!playerJourneyNewCityComplete)
            {
                newCityPlayerJourneyPack = new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesNewCity.pack",
                    "PlayerJourneyPagesNewCity");
                downloadTracker.AddPack(new Tuple<string, string, int>(newCityPlayerJourneyPack.Item1,
                    newCityPlayerJourneyPack.Item2, version));
            }

            if (!playerJourneyXPPlusComplete)
            {
                xpplusPlayerJourneyPack =
                    new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesXPPlus.pack", "PlayerJourneyPageXPPlus");
                downloadTracker.AddPack(new Tuple<string, string, int>(xpplusPlayerJourneyPack.Item1,
                    xpplusPlayerJourneyPack.Item2, version));
            }

            downloadTracker.OnDownloadComplete += () =>
            {
                RemoteLoadingTracker remoteLoadingTracker = new RemoteLoadingTracker(loader);

                remoteLoadingTracker.AddPacks(new[]
                {
                    new Tuple<string, string>("Content/Graphics/Slots.pack", "Slots"),
                    new Tuple<string, string>("Content/XML/XSlots.pack", "XSlots"),
                    new Tuple<string, string>("Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
                    new Tuple<string, string>("Content/XML/XHighRollerPopup.pack", "XHighRollerPopup")
                });

                if (!playerJourneySlotsComplete)
                {
                    remoteLoadingTracker.AddPacks(new[] { slotPlayerJourneyPack });
                }

                if (!playerJourneyNewCityComplete)
                {
                    remoteLoadingTracker.AddPacks(new[] { newCityPlayerJourneyPack });
                }

                if (!playerJourneyXPPlusComplete)
                {
                    remoteLoadingTracker.AddPacks(new[] { xpplusPlayerJourneyPack });
                }

                remoteLoadingTracker.OnComplete(OnPacksLoaded);

                remoteLoadingTracker.Run();
            };

            downloadTracker.Run();
        }

        
        /// <summary>
        /// Called when the transition finishes
        /// </summary>
        /// <param name="transition">The loading transition finished</param>
        public void OnTransitionComplete(ILoadingTransition transition)
        {
            // The timeout is cancelled first, so it cannot report a failure after the transition
            // has completed.
            TimedCallbackManager.CancelGroup("TownToSlotTransition", false);

            // Disposing before notifying means listeners see the loading screen gone and input
            // unlocked.
            Dispose();

            //Inform listeners of a complete transition
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTownToSlotTransitionComplete(this);
            }

            // The location change is announced after listeners have been told of completion.
            _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.SLOT, _SlotId));
        }

        
        /// <summary>
        /// Called when all assets have loaded
        /// </summary>
        private void OnPacksLoaded()
        {
            _AssetsLoaded = true;

            CheckCanProgress();
        }

        
        /// <summary>
        /// Called when the stake data has been received
        /// </summary>
        /// <param name="data"></param>
        private void OnStakesReceived(StakeData data)
        {
            _StakeData = data;

            // A stake reported by the slot before the stake data arrived overrides CurrentBet. The
            // value −1 marks that it has already been applied, and the > 0 check skips it.
            if (_StakeBeforeStakeData > 0)
            {
                _StakeData.CurrentBet = _StakeBeforeStakeData;
            }

            CheckCanProgress();
        }
        
        /// <summary>
        /// Called when the credit data has been received
        /// </summary>
        /// <param name="data"></param>
        private void OnCreditReceived(UserCreditData data)
        {
            _CreditData = data;

            CheckCanProgress();
        }

        private void OnProgressionReceived(UserProgressionData data)
        {
            _ProgressionData = data;

            CheckCanProgress();
        }

        
        /// <summary>
        /// Called when the server has given us the URL for this session
        /// </summary>
        /// <param name="url">Game URL for this session</param>
        private void OnUrlReceived(string url)
        {
            _SlotMessageHandler.LoadGame(url);
        }
        /// <summary>
        /// Called when the slot session has been started
        /// </summary>
        private void OnSessionStarted()
        {
            _SessionStarted = true;
            CheckCanProgress();
        }

        /// <summary>
        /// Called when any error occurs and the system is unable to continue normall
        /// </summary>
        public void OnErrorOccured()
        {
            // The game is exited only if the slot has reported that it loaded.
            if(_SlotEntered)
            {
                _SlotMessageHandler.ExitGame();
            }

            // Dispose runs before listeners are told of the failure, as it does on completion.
            Dispose();
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTownToSlotTransitionFailed(this);
            }
        }

        /// <summary>
        /// Get the action type for the slot's action type
        /// </summary>
        public ActionType ActionTypeFilter => ActionType.LOADING | ActionType.CHANGE_BET;

        /// <summary>
        /// Called when an action from the slot's webview has occured
        /// </summary>
        /// <param name="actionType">The type of action</param>
        /// <param name="json">Extra web interface data</param>
        public void OnAction(ActionType actionType, string json)
        {
            // Only LOADING is handled here. CHANGE_BET passes the filter but has no effect in this
            // method.
            if (actionType == ActionType.LOADING)
            {
                LoadingData data = JsonConvert.DeserializeObject<LoadingData>(json);
                // The web view's loading progress is passed straight to the bar and replaces any
                // earlier value.
                _Loading.SetLoadProgress(data.LoadingProgress);
            }
        }
        /// <summary>
        /// Called when stakes have changed
        /// </summary>
        /// <param name="current">Current stake value</param>
        public void OnStakesChanged(long current)
        {
            if (_StakeData == null)
            {
                // The stake is held until OnStakesReceived can apply it.
                _StakeBeforeStakeData = current;
            }
            else
            {
                _StakeBeforeStakeData = -1;
                _StakeData.CurrentBet = current;
            }
        }

        
        /// <summary>
        /// Called when the slot state changes
        /// </summary>
        /// <param name="previousState">The previous state of the slot</param>
        /// <param name="currentState">The new state of the slot</param>
        public void OnSlotStateChanged(SlotState previousState, SlotState currentState)
        {
            // Once the previous state was PRE_READY or READY, later changes are ignored, so
            // _SlotState keeps the last state reached before that.
            if (previousState == SlotState.PRE_READY || previousState == SlotState.READY)
            {
                return;
            }
            _SlotState = currentState;
            CheckCanProgress();
        }

        /// <summary>
        /// Check if we can progress and start the starting animation
        /// </summary>
        private void CheckCanProgress()
        {
            // The timeout is restarted before the guards, so calls that do not progress still
            // postpone it.
            StartTimeoutErrorCallback();

            if (_StakeData == null)
                return;

            if (_CreditData == null)
                return;

            if (_ProgressionData == null)
            {
                return;
            }

            // CLOSED and LOADING block progress. The next check then accepts only the listed
            // active states.
            if (_SlotState == SlotState.CLOSED || _SlotState == SlotState.LOADING)
                return;

            if (!_SessionStarted)
                return;

            if (!_AssetsLoaded)
                return;

            if (!(_SlotState == SlotState.BONUS_GAME || _SlotState == SlotState.FREE_SPINS_START || _SlotState == SlotState.CONNECTING || _SlotState == SlotState.PRE_READY || _SlotState == SlotState.READY))
            {
                return;
            }

            // This flag ensures the stake setup and the close are scheduled only once, however
            // many callbacks arrive afterwards.
            if (_CompleteAnimationInProgress)
                return;

            _CompleteAnimationInProgress = true;

            ISlotMessenger messenger = _Mediator.GetService<ISlotMessenger>();
            messenger.SetStakeLimits(_StakeData.MinBet, _StakeData.MaxBet);
            messenger.SetStake(_StakeData.DefaultBet);

            IGameUI ui = _Mediator.GetService<IGameUI>();
            ui.ApplyConfiguration(UIConfigNames.SlotActive);
            ui.Visible = true;

            // The loading screen closes 1.5 seconds after the slot UI is shown. The callback has
            // no group, so cancelling the timeout group does not remove it.
            new TimedCallback(TimeSpan.FromSeconds(1.5), () => { _Loading.Close(); }, null, TimedCallback.CallbackLevel.Engine);
        }
        
        /// <summary>
        /// Registers a listener object to listen to events from this class
        /// </summary>
        /// <param name="listener"></param>
        public void RegisterListener(ITownToSlotTransitionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }
        /// <summary>
        /// Deregisteres a listener object from this class
        /// </summary>
        /// <param name="listener">Listener to remove</param>
        public void DeregisterListener(ITownToSlotTransitionListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        /// <summary>
        /// This list belongs to each instance, unlike the static list in HeistToTownTransition.
        /// </summary>
        private readonly List<ITownToSlotTransitionListener> _Listeners = new List<ITownToSlotTransitionListener>();

        /// <summary>
        /// Called when the slot has been loaded
        /// </summary>
        /// <param name="url">The url the slot was loaded from</param>
        public void OnSlotGameLoaded(string url)
        {
            // Marks the game as loaded, so the error path knows it must exit the game.
            _SlotEntered = true;
        }

        /// <summary>
        /// Called when the slot interface sets the stake for the session
        /// </summary>
        /// <param name="stake">The new stake for the session</param>
        public void OnStakeSet(long stake)
        {
        }

        /// <summary>
        /// Called when the stake limits have been received by the slot interface
        /// </summary>
        /// <param name="minStake">The minimum allowed stake</param>
        /// <param name="maxStake">The maximumn stake allowed</param>
        public void OnStakeLimitsSet(long minStake, long maxStake)
        {
        }

        /// <summary>
        /// Called when the game has been exitted
        /// </summary>
        public void OnGameExitted()
        {
        }

        /// <summary>
        /// Called when a failure state has been reached for the interface during a server interaction
        /// </summary>
        /// <param name="server">The server being interfaced with</param>
        /// <param name="failCode">The failure code</param>
        /// <param name="payload">A human readable string with additional information the user may need to know</param>
        public void OnServerFailed(IServer server, int failCode, string payload)
        {
            // A server failure takes the same route as a timeout.
            OnErrorOccured();
        }
    }
}
