/*
 * Moves the player from the world map into a slot game behind a loading screen. When the screen
 * starts, it locks input and asks the server for stakes, credit, progression, the game URL and a
 * slot session. It also downloads and then loads the slot packs, plus player journey packs for
 * unfinished steps. Each arrival and each relevant slot state change calls CheckCanProgress,
 * which, once everything is ready, sets stake limits, shows the slot UI and closes the loading
 * screen 1.5 seconds later. A restarting two-minute timeout or any server failure leads to
 * OnErrorOccured instead. Both the failure path and the completion path dispose, which deregisters
 * from the slot services and unlocks input.
 */
using System;
using System.Collections.Generic;
using Core.Common.Assets;
using Core.Common.Objects.Data;
using Core.Data.GameEvents;
using Core.Data.PlayerJourney;
using Core.Data.Server;
using Core.Data.Server.Slot;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Slots;
using Core.Data.Web;
using Core.Data.Web.ActionEvents;
using Core.Interfaces;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Content;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.Slots.Web;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI;
using Core.Resources;
using Kraken.Core.Events;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Newtonsoft.Json;

namespace Core.Common.Transitions
{
    public sealed class WorldMapToSlotTransition : IWorldMapToSlotTransition, IServerFailureListener,
        ISlotStateListener, ISlotListener, ISlotStakeListener, ILoadingTransitionListener, ISlotMessageListener,
        ISlotActionListener
    {
        private readonly List<IWorldMapToSlotTransitionListener> _Listeners = new List<IWorldMapToSlotTransitionListener>();
        private IMediator _Mediator;
        private bool _SessionStarted;
        private StakeData _StakeData;
        /// <summary>
        /// Holds a stake reported by the slot before the stake data arrived; -1 means no stake is
        /// held.
        /// </summary>
        private long _StakeBeforeStakeData = -1;

        private UserCreditData _CreditData;
        private UserProgressionData _ProgressionData;
        private SlotState _SlotState;

        private bool _AssetsLoaded;
        private bool _CompleteAnimationInProgress;

        private ILoadingTransition _Loading;

        private string _SlotId;
        private string _NrgsId;
        private string _TownId;

        private ISlotMessenger _SlotMessageHandler;
        private ISlotInterface _Slot;

        /// <summary>
        /// Set once the slot messenger reports that the game loaded; on failure it decides whether
        /// the game must be exited.
        /// </summary>
        private bool _SlotEntered;

        public void Start(IMediator mediator, string slotId, string nrgsId, string townId)
        {
            _TownId = townId;
            _NrgsId = nrgsId;
            _SlotId = slotId;

            _Mediator = mediator;

            _Slot = _Mediator.GetService<ISlotInterface>();
            _Slot.RegisterListener(this);

            _SlotMessageHandler = _Mediator.GetService<ISlotMessenger>();
            _SlotMessageHandler.RegisterListener(this);

            // Create loading
            _Loading = mediator.Create<ILoadingTransition>();
            _Loading.RegisterListener(this);
            _Loading.Start(mediator);

            // Starts the two-minute window at once, so a transition that never receives any
            // response still fails.
            StartTimeoutErrorCallback();
        }

        /// <summary>
        /// Sets up a timed callback, that prevents players being stuck on the loading screen indefinitely.
        /// </summary>
        private void StartTimeoutErrorCallback()
        {
            // The group is cancelled before a new callback is created under the same name, so each
            // call restarts the two-minute window instead of stacking another timer.
            TimedCallbackManager.CancelGroup("TownToSlotTransition");

            TimedCallback t = new TimedCallback(TimeSpan.FromMinutes(2), OnErrorOccured, "TownToSlotTransition");
        }

        public void Dispose()
        {
            _Slot.DeregisterListener(this);
            _SlotMessageHandler.DeregisterListener(this);

            // _Loading is set to null after disposal, and these null-conditional calls skip it
            // when Dispose runs a second time.
            _Loading?.DeregisterListener(this);
            _Loading?.Dispose();
            _Loading = null;

            // Releases the input lock taken in OnLoadStartComplete, on both the success and the
            // failure path.
            InputManager.ToggleInputLock(false);
        }

        public void OnLoadStartComplete(ILoadingTransition transition)
        {
            InputManager.ToggleInputLock(true);

            // The session flag is cleared before StartSlotSession is requested, so only a fresh
            // OnSessionStarted can let the transition progress.
            _SessionStarted = false;

            _Mediator.GetService<IServer>().Slot.GetSlotStakes(OnStakesReceived, _SlotId, true);
            _Mediator.GetService<IServer>().User.GetUserCredit(OnCreditReceived, true);
            _Mediator.GetService<IServer>().User.GetUserProgression(OnProgressionReceived, true);

            // The URL goes straight to the slot messenger to load the game; OnSlotGameLoaded later
            // marks the slot as entered.
            _Mediator.GetService<IServer>().Slot.GetSlotGameURL(_SlotId, _Mediator.GetService<IServer>().IsStaging(), (s) => { OnUrlReceived(s.GameURL); });
            _Mediator.GetService<IServer>().Slot.StartSlotSession(_NrgsId, OnSessionStarted);
            IServerContent loader = _Mediator.GetService<IServer>().Content;
            IPlayerJourneyRecord record = _Mediator.GetService<IPlayerJourneyRecord>();
            // A player journey pack is added only for a step that is not complete; its tuple stays
            // null otherwise, and the same conditions guard it again when the packs are loaded.
            bool playerJourneySlotsComplete = record.IsComplete(PlayerJourneyStep.SLOT);
            bool playerJourneyNewCityComplete = record.IsComplete(PlayerJourneyStep.NEWCITY);
            bool playerJourneyXPPlusComplete = record.IsComplete(PlayerJourneyStep.XPPLUS);
            Tuple<string, string> slotPlayerJourneyPack = null;
            Tuple<string, string> newCityPlayerJourneyPack = null;
            Tuple<string, string> xpplusPlayerJourneyPack = null;

            int serialisedVersion = new Version(_Mediator.GetService<IVersionHandler>().GetVersion()).SerialiseVersion();
            DownloadTracker downloadTracker = new DownloadTracker(loader);
            // The two base slot packs go in as PackData, while the player journey packs below
            // carry the serialised version in a three-item tuple.
            downloadTracker.AddPack(
                new DownloadTracker.PackData("Content/Graphics/Slots.pack", "Slots"),
                new DownloadTracker.PackData("Content/XML/XSlots.pack", "XSlots"));

            if (!playerJourneySlotsComplete)
            {
                slotPlayerJourneyPack = new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesSlot.pack", "PlayerJourneyPagesSlot");
                downloadTracker.AddPack(new Tuple<string, string, int>(slotPlayerJourneyPack.Item1, slotPlayerJourneyPack.Item2, serialisedVersion));
            }

            if (!playerJourneyNewCityComplete)
            {
                newCityPlayerJourneyPack = new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesNewCity.pack", "PlayerJourneyPagesNewCity");
                downloadTracker.AddPack(new Tuple<string, string, int>(newCityPlayerJourneyPack.Item1, newCityPlayerJourneyPack.Item2, serialisedVersion));
            }

            if (!playerJourneyXPPlusComplete)
            {
                xpplusPlayerJourneyPack = new Tuple<string, string>("Content/Graphics/PlayerJourneyPagesXPPlus.pack", "PlayerJourneyPageXPPlus");
                downloadTracker.AddPack(new Tuple<string, string, int>(xpplusPlayerJourneyPack.Item1, xpplusPlayerJourneyPack.Item2, serialisedVersion));
            }

            downloadTracker.OnDownloadComplete += () =>
            {
                RemoteLoadingTracker loadingTracker = new RemoteLoadingTracker(loader);
                // The load phase loads the two slot packs plus the two HighRollerPopup packs,
                // which are not in the download list.
                loadingTracker.AddPacks(
                    new Tuple<string, string>("Content/Graphics/Slots.pack", "Slots"),
                    new Tuple<string, string>("Content/XML/XSlots.pack", "XSlots"),
                    new Tuple<string, string>("Content/Graphics/HighRollerPopup.pack", "HighRollerPopup"),
                    new Tuple<string, string>("Content/XML/XHighRollerPopup.pack", "XHighRollerPopup"));
                if (!playerJourneySlotsComplete)
                {
                    loadingTracker.AddPacks(slotPlayerJourneyPack);
                }

                if (!playerJourneyNewCityComplete)
                {
                    loadingTracker.AddPacks(newCityPlayerJourneyPack);
                }

                if (!playerJourneyXPPlusComplete)
                {
                    loadingTracker.AddPacks(xpplusPlayerJourneyPack);
                }

                // Only pack loading ends in a callback here; this transition does not report
                // download progress to the bar.
                loadingTracker.OnComplete(OnPacksLoaded);
                loadingTracker.Run();
            };

            downloadTracker.Run();
        }

        public void OnTransitionComplete(ILoadingTransition transition)
        {
            // Cancels the timeout first, so it cannot fire OnErrorOccured after a successful
            // close. Dispose then unlocks input, then listeners are told, then the location event
            // is raised.
            TimedCallbackManager.CancelGroup("TownToSlotTransition");

            Dispose();

            // Reverse notification pattern, so removal from list doesn't interrupt
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTransitionComplete(this, _SlotId, _TownId);
            }

            // Trigger local event, not Player Event, to tell Core when a user has entered a new Area.
            _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.LOCATION_CHANGED, new PlayerLocationData(GameArea.SLOT, _SlotId));
        }

        private void OnPacksLoaded()
        {
            _AssetsLoaded = true;
            CheckCanProgress();
        }

        private void OnStakesReceived(StakeData data)
        {
            _StakeData = data;
            if (_StakeBeforeStakeData != -1)
            {
                // A stake that changed before the stake data arrived overrides the server's
                // CurrentBet; for example, a change to 200 before the data arrives leaves
                // CurrentBet at 200.
                _StakeData.CurrentBet = _StakeBeforeStakeData;
            }
            CheckCanProgress();
        }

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

        private void OnUrlReceived(string url)
        {
            _SlotMessageHandler.LoadGame(url);
        }

        private void OnSessionStarted()
        {
            _SessionStarted = true;
            CheckCanProgress();
        }

        public void OnErrorOccured()
        {
            if (_SlotEntered)
            {
                // The game is exited only if it had already loaded.
                _SlotMessageHandler.ExitGame();
            }

            Dispose();

            // Reverse notification pattern, so removal from list doesn't interrupt
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnTransitionFailed(this);
            }
        }

        public ActionType ActionTypeFilter
        {
            get
            {
                // Subscribes to both CHANGE_BET and LOADING actions, though only LOADING is
                // handled below.
                return ActionType.CHANGE_BET | ActionType.LOADING;
            }
        }

        public void OnAction(ActionType actionType, string json)
        {
            switch (actionType)
            {
                case ActionType.LOADING:
                    {
                        LoadingData loadData = JsonConvert.DeserializeObject<LoadingData>(json);
                        // Progress reported by the slot game as JSON drives the loading bar
                        // directly.
                        _Loading.SetLoadProgress(loadData.LoadingProgress);
                    }
                    break;
            }
        }

        public void OnStakesChanged(long current)
        {
            if (_StakeData == null)
            {
                // With no stake data yet, the new stake is held and applied once OnStakesReceived
                // runs.
                _StakeBeforeStakeData = current;
                return;
            }

            _StakeBeforeStakeData = -1;
            _StakeData.CurrentBet = current;
        }

        public void OnSlotStateChanged(SlotState previousState, SlotState currentState)
        {
            // Changes away from READY or PRE_READY are ignored, so once the slot has reached
            // either state, _SlotState keeps the value it had.
            if (previousState == SlotState.READY || previousState == SlotState.PRE_READY)
            {
                return;
            }

            _SlotState = currentState;
            CheckCanProgress();
        }

        private void CheckCanProgress()
        {
            // Every call restarts the timeout, even when it returns early, so any progress keeps
            // the transition alive for another two minutes.
            StartTimeoutErrorCallback();
            if (_StakeData == null)
            {
                return;
            }

            if (_CreditData == null)
            {
                return;
            }

            if (_ProgressionData == null)
            {
                return;
            }

            // CLOSED and LOADING block progress; the check below further requires one of
            // BONUS_GAME, FREE_SPINS_START, CONNECTING, PRE_READY or READY.
            if (_SlotState == SlotState.CLOSED || _SlotState == SlotState.LOADING)
            {
                return;
            }

            if (!_SessionStarted)
            {
                return;
            }

            if (!_AssetsLoaded)
            {
                return;
            }

            if (_SlotState != SlotState.BONUS_GAME && _SlotState != SlotState.FREE_SPINS_START
                && _SlotState != SlotState.CONNECTING && _SlotState != SlotState.PRE_READY && _SlotState != SlotState.READY)
            {
                return;
            }

            // The flag makes the final setup run only once, even though several callbacks keep
            // calling in after everything is ready.
            if (_CompleteAnimationInProgress)
            {
                return;
            }

            _CompleteAnimationInProgress = true;

            // Bet limit data.
            ISlotMessenger messenger = _Mediator.GetService<ISlotMessenger>();
            // Sends the server's minimum, maximum and default bets to the slot.
            messenger.SetStakeLimits(_StakeData.MinBet, _StakeData.MaxBet);
            messenger.SetStake(_StakeData.DefaultBet);
            IGameUI ui = _Mediator.GetService<IGameUI>();
            ui.ApplyConfiguration(UIConfigNames.SlotActive);
            ui.Visible = true;

            // The loading screen closes 1.5 seconds after the UI is shown; with the
            // LoadingTransition shown here, that close calls OnTransitionComplete.
            new TimedCallback(TimeSpan.FromSeconds(1.5), () => { _Loading.Close(); });
        }

        public void RegisterListener(IWorldMapToSlotTransitionListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IWorldMapToSlotTransitionListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public void OnSlotGameLoaded(string url)
        {
            _SlotEntered = true;
        }

        /// <summary>
        /// The stake, limit and exit callbacks need no handling during the transition.
        /// </summary>
        public void OnStakeSet(long stake)
        {
        }

        public void OnStakeLimitsSet(long minStake, long maxStake)
        {
        }

        public void OnGameExitted()
        {
        }

        public void OnServerFailed(IServer server, int failCode, string payload)
        {
            // Any server failure aborts the transition through the same path as the timeout.
            OnErrorOccured();
        }
    }
}
