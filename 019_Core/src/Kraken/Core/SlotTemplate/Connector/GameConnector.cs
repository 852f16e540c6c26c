/*
 * Abstract base that connects a slot game to its platform layer, holding the stake selection,
 * round data, gamble and autoplay controllers and an optional platform monitor. Init picks the
 * stake index, may build a monitor from INI settings, creates the controllers and hooks the idle,
 * stake and credit events, all of which lead to CreditCheck. RequestNewGameRound moves the state
 * from IDLE to IN_PROGRESS, starts the round with the platform, generates it (through the forcer's
 * validation state when a forcer is active) and hands a StateStack to the caller. EndGameRound
 * moves to ENDING_PROCESS, closes the round with the platform and returns to IDLE in
 * OnGameRoundEnd.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Pal = Kraken.Core.Events.Defined.Pal;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Interfaces;
using Kraken.Core.SlotTemplate.Controllers;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic.Gambles;
using Kraken.Core.GameModel;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.ForceController;
using Kraken.Core.SlotTemplate.PlatformMonitor;
using Kraken.Core.SlotTemplate.States;
using Kraken.Core.SlotTemplate.States.BuiltInStates;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Kraken.Core.SlotTemplate.Stats;
using OpenTK;

namespace Kraken.Core.SlotTemplate.Connector
{
    public abstract partial class GameConnector : Kraken.Core.Object, IUpdateable
    {
        /// <summary>
        /// Per-round feature stats keyed by name. They are cleared when the platform round starts
        /// and again on each generation, so nothing carries over, including across forcer retries.
        /// </summary>
        protected Dictionary<string, IFeatureStats> CurrentFeaturedata { get; private set; } = new Dictionary<string, IFeatureStats>();

        /// <summary>
        /// The last generated round; null until the first generation, and kept instead of
        /// regenerated when a REDO forcer is active.
        /// </summary>
        protected ISlotGameStats CurrentGameRoundData { get; private set; }
        public readonly Random VisualRandom = new Random();


        public ConfigurableForceController ConfigForceController { get; protected internal set; }

        /// <summary>
        /// Falls back to zero before any round exists.
        /// </summary>
        public virtual Currency GameRoundWinnings => CurrentGameRoundData?.PostGambleWin ?? new Currency(0);


        public BasePlatformMonitor PlatformMonitor { get; protected set; }
        
        
        private Action<StateStack> _GameRoundGeneratedCallback;
        private Action _EndRoundCallback;
        private bool _IdleEnteredPreviously;
        /// <summary>
        /// Round lifecycle: IDLE to IN_PROGRESS in RequestNewGameRound or ForcedFreeGame, then to
        /// ENDING_PROCESS in EndGameRound, then back to IDLE in OnGameRoundEnd or in the end
        /// callback of the forced round.
        /// </summary>
        protected GameState _GameRoundState;

        protected enum GameState
        {
            IDLE = 0,
            IN_PROGRESS = 1,
            ENDING_PROCESS = 2
        }
        

        protected GameConnector()
        {
            // Registers for update ticks so Update can poll the keyboard; Dispose removes the
            // registration.
            UpdateService.RegisterUpdateableObject(this);
        }

        protected abstract ISlotGameStats GenerateGameRound();

        protected abstract StateStack GenerateGameRoundStates(ISlotGameStats statsObject);

        public abstract ReelBand GetReelBand(int reelIndex);

        public abstract int[][] GetWinlines(object data = null);

        public abstract int[] GetWinline(int winline);

        public abstract char[] GetMainReelStatSymbols();

        #region Connector Logistics
        // I.e gamble, autoplays, etc
        public GambleStateController GambleController { get; protected set; }
        public AutoplayController AutoplayController { get; protected set; }

        protected virtual GambleStateController CreateGambleStateController()
        {
            return new GambleStateController();
        }

        protected virtual AutoplayController CreateAutoplayController()
        {
            // The controller receives callbacks instead of values, so it sees a later stake change
            // or game mode each time it asks.
            return new AutoplayController(
                () => CurrentStakeValue,
                () => GetMaxAutoplayGames(GameCore.CurrentGameMode),
                () => GetAddAutoplaysPerPress(GameCore.CurrentGameMode));
        }

        /// <summary>
        /// How many autoplays you can have at a time, returning -1 results in unlimited autoplays
        /// </summary>
        protected virtual int GetMaxAutoplayGames(GameCore.GameMode gameMode)
        {
            // In desktop mode a nonzero DesktopPlatformLogMask is treated as the game mode to
            // imitate, and the call recurses with it. With no mask, desktop behaves like OGAPI and
            // allows 99 games.
            switch (gameMode)
            {
                case GameCore.GameMode.DESKTOP:
                    if (Logger.DesktopPlatformLogMask != 0)
                        return GetMaxAutoplayGames(Logger.DesktopPlatformLogMask);
                    else
                        return GetMaxAutoplayGames(GameCore.GameMode.OGAPI); // When live
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                    // Caps the autoplay total by stake: a stake of 25 gives 9900 / 25 = 396 games
                    // and a stake of 100 gives 99; integer division drops any remainder.
                    return 9900 / (int)(long)CurrentStakeValue;
                case GameCore.GameMode.OGAPI:
                    return 99;
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                    return -1;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// How many autoplays will be added to player selection may they press a + button once.
        /// Return a bank of -1 to enable unlimited game round play (for when testing)
        /// </summary>
        protected virtual Currency GetAddAutoplaysPerPress(GameCore.GameMode gameMode)
        {
            switch (gameMode)
            {
                // Desktop resolves the same way as in GetMaxAutoplayGames: it uses the log mask's
                // mode, or else OGAPI's 1000.
                case GameCore.GameMode.DESKTOP:
                    if (Logger.DesktopPlatformLogMask != 0)
                        return GetAddAutoplaysPerPress(Logger.DesktopPlatformLogMask);
                    else
                        return GetAddAutoplaysPerPress(GameCore.GameMode.OGAPI); // When live
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                    return new Currency(500);
                case GameCore.GameMode.OGAPI:
                    return new Currency(1000);
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                    return new Currency(-1);
                default:
                    return new Currency(-1);
            }
        }
        #endregion

        public void Init()
        {
            // Must run before any round is requested, because it sets the stake index, the
            // controllers and the event hooks the rest of the class relies on.
            _StakeIndex = DefaultStakeIndex();
            // If a NativeGame requests a PM, construct one.
            if (CheckForPlatformMonitor())
            {
                var gameMode = GameCore.CurrentGameMode;
                // Desktop mode is swapped for the monitor's desktop mask before the monitor is
                // created.
                if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP)
                    gameMode = BasePlatformMonitor.DesktopMask;
                // The INI index replaces the default before CreatePlatformMonitor runs, because
                // that method reads CurrentStakeValue. This index is not range-checked here, so
                // the bounds check after this block throws if it points past the end of
                // GetStakeConfigs.
                _StakeIndex = ChangeStakeIndexForPlatformMonitor(_StakeIndex);
                PlatformMonitor = CreatePlatformMonitor(gameMode);
            }

            // Check stake index is within range
            if (_StakeIndex < 0 || _StakeIndex >= GetStakeConfigs().Length)
                throw new Exception("_StakeIndex not in bounds of GetStakeConfigs");

            GambleController = CreateGambleStateController();

            AutoplayController = CreateAutoplayController();

            // Idle entered event
            EventsService.HookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, IdleEntered);

            // This hook and the credit hook below only rerun CreditCheck, so a stake change
            // immediately re-evaluates whether the new stake is affordable.
            EventsService.HookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, ChangeStake);

            // Callback for controllers how to handle operator issued Credit Changes
            EventsService.HookEvent(Pal.OnCreditChange, CreditChanged);
        }

        private void CreditChanged(object data)
        {
            CreditCheck();
        }

        private void ChangeStake(object data)
        {
            CreditCheck();
        }

        private void IdleEntered(object data)
        {
            // Credit is checked on every idle entry, but InitialIdleEntry runs only on the first
            // one.
            CreditCheck();

            if (_IdleEnteredPreviously)
                return;
            _IdleEnteredPreviously = true;

            InitialIdleEntry();
        }

        /// <summary>
        /// Raises one of three credit events. With stakes 25, 50 and 100 and 100 selected, a credit
        /// of 120 raises OnCreditGameReady, 60 raises OnChangeStakeRequired and 20 raises
        /// OnCreditRequired. The bank is read with true except in desktop mode.
        /// </summary>
        private void CreditCheck(object obj = null)
        {
            Currency credit = PalGateway.ActivePal.GetCreditBank(GameCore.CurrentGameMode != GameCore.GameMode.DESKTOP);
            bool enoughCredit = credit >= NativeGame.Connector.GetMinStake(); //Min stake for credit check va Stake change requirement
            if (credit >= NativeGame.Connector.CurrentStakeValue)
                EventsService.TriggerEvent(DefinedTemplateEvents.CreditEvents.OnCreditGameReady, null);
            else if (enoughCredit)
                EventsService.TriggerEvent(DefinedTemplateEvents.CreditEvents.OnChangeStakeRequired, null);
            else
                EventsService.TriggerEvent(DefinedTemplateEvents.CreditEvents.OnCreditRequired, null);
        }

        protected virtual void InitialIdleEntry(){}

        protected virtual int DefaultStakeIndex()
        {
            return 0;
        }
        private bool CheckForPlatformMonitor()
        {
            // A missing or non-string value yields false. Otherwise true, 1 or on in any letter
            // case, with carriage returns removed, enables the monitor. Enabling it without
            // EnableDebugging throws.
            var ini = DataManager.GetINIValue("PlatformMonitor") as string;
            var newVal = ini?.ToLowerInvariant().Replace("\r", "");
            var result = "true".Equals(newVal) || "1".Equals(newVal) || "on".Equals(newVal);
            if (result && !GameConstants.EnableDebugging)
                throw new Exception("You cannot perform a PlatformMonitor if you have not EnabledDebugging for this NativeGame");
            return result;
        }
        private int ChangeStakeIndexForPlatformMonitor(int currentStakeIndex)
        {
            // The INI value is unboxed as a float and truncated; a negative value keeps the
            // current index.
            var index = (int) (float) DataManager.GetINIValue("PlatformMonitorStakeIndex");
            return index < 0 ? currentStakeIndex : index;
        }
        protected virtual BasePlatformMonitor CreatePlatformMonitor(GameCore.GameMode gameMode)
        {
            // Only SGI and SGI_SIM get a monitor. They also switch on the global Paystake and
            // ForcedAutoplay settings, which changes CalculateRoundEndWinnings for every later
            // round. The monitor is built with the current stake and RTP, which is 0 here.
            switch (gameMode)
            {
                case GameCore.GameMode.DESKTOP:
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.OGAPI:
                    return null;
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                    GameConfigurables.Paystake = true; //Paystake, enables nice feature, where we pretend to only payout stake when exiting the game round
                    GameConfigurables.ForcedAutoplay = true;
                    return new CatCMonitor("NativeGame", CurrentStakeValue, RTP, null);
                default:
                    return null;
            }
        }


        #region Gambles

        protected virtual Currency GetMaxGamble()
        {
            // Modes not listed, including desktop, keep the 10000 default; the SGI modes allow
            // 50000.
            Currency maxGamble = new Currency(10000);

            switch (GameCore.CurrentGameMode)
            {
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                    maxGamble = new Currency(50000);
                    break;
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.OGAPI:
                    maxGamble = new Currency(10000);
                    break;
            }

            return maxGamble;
        }

        public virtual bool CanEnterGamble()
        {
            // A round with no positive win can never be gambled, whatever the gamble state. A
            // state outside OFF, ON and OVER_VALUE also gives false.
            if (CurrentGameRoundData.TotalWin <= (Currency)0)
                return false;

            switch (GambleState)
            {
                case GambleStateController.GambleState.OFF:
                    return false;
                case GambleStateController.GambleState.ON:
                    return true;
                case GambleStateController.GambleState.OVER_VALUE:
                    return CurrentGameRoundData.TotalWin >= CanGambleIfOverValue(GameCore.CurrentGameMode);
            }

            return false;
        }

        protected virtual Currency CanGambleIfOverValue(GameCore.GameMode gameMode)
        {
            switch (gameMode)
            {
                // Desktop again follows the log mask's mode, or else uses 500. The default of -1
                // lets OVER_VALUE pass for any positive win, since CanEnterGamble has already
                // rejected zero.
                case GameCore.GameMode.DESKTOP:
                    if (Logger.DesktopPlatformLogMask != 0)
                        return CanGambleIfOverValue(Logger.DesktopPlatformLogMask);
                    else
                        return new Currency(500);
                case GameCore.GameMode.SGI:
                case GameCore.GameMode.SGI_SIM:
                    return new Currency(500);
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.ANDROID:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.OGAPI:
                    return new Currency(500);
                default:
                    return new Currency(-1);
            }
        }

        #endregion

        public virtual void RegisterScenarios(ConfigurableForceController configForcer) { }
        public void RequestNewGameRound(Action<StateStack> gameRound)
        {
            // Throws instead of starting if the credit bank is below the current stake. If
            // CanPlatformProceedFromIdle refuses, the game exits and the state is left unchanged.
            if (PalGateway.ActivePal.GetCreditBank(true) < CurrentStakeValue)
                throw new Exception("Error trying to start a game with not enough credit");
            
            if (!CanPlatformProceedFromIdle())
            {
                Logger.Log(Logger.LogType.CRITICAL, "The platform is not allowed to start, and it has been requested to start, closing.");
                GameCore.GetInstance().Exit();
                return;
            }

            _GameRoundState = GameState.IN_PROGRESS;

            EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.GameRoundCalculating, null);

            // The callback is stored before the platform call because, in desktop mode,
            // PlatformStartGameRound runs the delegate synchronously and OnGameRoundGenerated
            // invokes this callback.
            _GameRoundGeneratedCallback = gameRound;
            
            PlatformStartGameRound(CurrentStakeValue, delegate
            {
                BeforeGameRoundGenerated(CurrentStakeValue);

                // With a forcer active, the ValidateForcer state drives generation, given the
                // generator, the forcer's validity check and the completion handler. Otherwise one
                // round is generated and handed straight on.
                if (ConfigForceController?.ForcerActive ?? false)
                {
                    GameStateService.StartState(TState<ValidateForcer>.Instance);
                    TState<ValidateForcer>.Instance.ValidateGameRound(GenerateGameRoundCallback, ValidateGameRound, OnGameRoundGenerated);
                }
                else
                {
                    OnGameRoundGenerated(GenerateGameRoundCallback());
                }
            });
        }

        protected virtual bool CanPlatformProceedFromIdle()
        {
            GameCore.GameMode gameMode = GameCore.CurrentGameMode;
            // The switch has only a default, so every mode proceeds unless a derived class
            // overrides this.
            switch (gameMode)
            {
                default:
                    return true;
            }
        }
        private ISlotGameStats GenerateGameRoundCallback()
        {
            // A REDO forcer reuses the previous round only when one exists; otherwise a fresh
            // round is generated. GameRoundCalculated is raised in both cases.
            CurrentFeaturedata.Clear();
            var redo = (ConfigForceController?.ForcerActive ?? false)
                       && ConfigForceController.CurrentForcerNames.Contains("REDO");
            redo &= CurrentGameRoundData != null;
            CurrentGameRoundData = redo ? CurrentGameRoundData : GenerateGameRound();
            EventsService.TriggerEvent(DefinedTemplateEvents.GameEvents.GameRoundCalculated, CurrentGameRoundData);
            return CurrentGameRoundData;
        }

        private bool ValidateGameRound(ISlotGameStats statsObject)
        {
            // Without a forcer every round counts as invalid; this check is passed to
            // ValidateForcer only when a forcer is active.
            return ConfigForceController?.GameRoundValid(statsObject) ?? false;
        }

        protected void PlatformStartGameRound(Currency stake, Action finishAction)
        {
            // The forcer is restarted and feature data cleared before any mode-specific work. Only
            // desktop acts here: it starts the game, banks the stake and runs finishAction
            // synchronously. The other listed modes and any unlisted mode return without calling
            // finishAction.
            ConfigForceController?.Restart(); //Make sure the forcer is ready to accept game round request
            CurrentFeaturedata.Clear();

            switch (GameCore.CurrentGameMode)
            {
                case GameCore.GameMode.DESKTOP:
                    PalGateway.ActivePal.StartGame();
                    PalGateway.ActivePal.NormalBankStake(stake, true);
                    finishAction();
                    break;
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.ANDROID:
                    break;
            }
        }
        protected virtual void BeforeGameRoundGenerated(Currency stake)
        {
        }
        private void OnGameRoundGenerated(ISlotGameStats statsObject)
        {
            NativeGame.LogController.LogGameRound(statsObject, CurrentStakeValue);

            // Get how much the game round will payout, and tell platform
            Currency winnings = CalculateRoundEndWinnings(statsObject); //Delegate to FS can easily depict forced win effects
            ProcessGameRound(winnings, CurrentStakeValue);

            StateStack deliverer;
            // In turbo mode the round's own states are skipped and only the end-game state and
            // idle are queued.
            if (PlatformMonitor?.TurboMode ?? false)
            {
                deliverer = new StateStack();
                deliverer.SetStateList(new List<BaseState>{new GSEndGame("Template-EndGame"), NativeGame.IdleState});
            }
            else
            {
                deliverer = GenerateGameRoundStates(statsObject);
            }
            // Any stack without a GSEndGame state is rejected, including stacks built by derived
            // classes.
            if(!deliverer.ActiveStates.Any(s => s is GSEndGame))
                throw new Exception("You are required to include a derivative of GSEndGame near the end of the game round state list");
            
            // The monitor and GameRoundFound listeners see the round before the caller receives
            // the stack; StartGameRound and GameRoundStarted follow after delivery.
            PlatformMonitor?.GameRoundFound(statsObject);
            EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.GameRoundFound, statsObject);
            _GameRoundGeneratedCallback(deliverer);
            PlatformMonitor?.StartGameRound();
            EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.GameRoundStarted, null);
        }

        protected virtual void ProcessGameRound(Currency totalWinnings, Currency stake)
        {
            // Desktop credits the whole win to the bank; the other modes do nothing here.
            switch (GameCore.CurrentGameMode)
            {
                case GameCore.GameMode.DESKTOP:
                    PalGateway.ActivePal.NormalBankWin(totalWinnings, true);
                    break;
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.ANDROID:
                    break;
            }
        }

        public void EndGameRound(Action onComplete)
        {
            // Only valid while IN_PROGRESS, so a second call during ENDING_PROCESS throws. The
            // payout is recomputed from CurrentGameRoundData for the log and the
            // GameRoundEndProcess event.
            if (_GameRoundState != GameState.IN_PROGRESS)
            {
                throw new Exception(
                    "Error: Trying to end a game round, when not inside a game round");
            }

            _GameRoundState = GameState.ENDING_PROCESS;

            _EndRoundCallback = onComplete;

            Currency winnings = CalculateRoundEndWinnings(CurrentGameRoundData);

            NativeGame.LogController.LogEndGame(winnings);

            EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.GameRoundEndProcess, winnings);

            EndGamePlatform(winnings, OnGameRoundEnd);
        }

        private void EndGamePlatform(Currency winnings, Action gameRoundEnd)
        {
            // Desktop passes the completion action and the current log to the platform, which then
            // invokes it; the other modes do not call it here.
            switch (GameCore.CurrentGameMode)
            {
                case GameCore.GameMode.DESKTOP:
                    PalGateway.ActivePal.EndGame(gameRoundEnd, NativeGame.LogController.GetLog());
                    break;
                case GameCore.GameMode.VIDEOBET:
                case GameCore.GameMode.IOS:
                case GameCore.GameMode.ANDROID:
                    break;
            }
        }

        private void OnGameRoundEnd()
        {
            // The state returns to IDLE first. If the monitor asks to kill the game, the game
            // exits without invoking the stored callback or raising GameRoundEnded.
            _GameRoundState = GameState.IDLE;
            
            PlatformMonitor?.EndGameRound();
            if (PlatformMonitor?.KillGame == true)
            {
                // Don't unlock the game, just leave it be
                GameCore.GetInstance().Exit();
                return;
            }
            _EndRoundCallback?.Invoke();
            _EndRoundCallback = null;
            EventsService.TriggerEvent(DefinedTemplateEvents.SlotEvents.GameRoundEnded, null);
        }

        #region Stakes
        /// <summary>
        /// Index into GetStakeConfigs; set by Init and GetNextStake, and range-checked only in
        /// Init.
        /// </summary>
        private int _StakeIndex = 0;


        /// <summary>
        /// In the base class GetStakeConfigs builds a new array on every call, so each read
        /// resolves the configuration again.
        /// </summary>
        public Currency CurrentStakeValue => GetStakeConfigs()[_StakeIndex].Stake;

        public virtual StakeConfiguration.StakeConfig[] GetStakeConfigs()
        {
            return new[]
            {
                new StakeConfiguration.StakeConfig(new Currency(25), 95),
                new StakeConfiguration.StakeConfig(new Currency(50), 94),
                new StakeConfiguration.StakeConfig(new Currency(100), 89)
            };
        }

        public Currency[] GetAvailableStakes()
        {
            return GetStakeConfigs().Select(stakeConfig => stakeConfig.Stake).ToArray();
        }
        public Currency GetMaxStake()
        {
            // Starts from zero, so an empty stake list gives 0.
            Currency max = (Currency)0;
            foreach (Currency availableStake in GetAvailableStakes())
            {
                if (availableStake >= max)
                    max = availableStake;
            }

            return max;
        }

        public Currency GetMinStake()
        {
            // Seeds from the first stake, so an empty list throws from First.
            var min = GetAvailableStakes().First();
            foreach (var availableStake in GetAvailableStakes())
            {
                if (availableStake <= min)
                    min = availableStake;
            }

            return min;
        }

        public int[] AvailableRtps()
        {
            // RTP values in the same order as the stakes.
            return GetStakeConfigs().Select(stakeConfig => stakeConfig.RTP).ToArray();
        }

        public Currency GetNextStake()
        {
            // Cycles through the stakes and wraps, so with three configs index 2 moves to 0. The
            // StakeChangedTo event reaches ChangeStake, which reruns CreditCheck.
            _StakeIndex = ++_StakeIndex % GetStakeConfigs().Length;
            EventsService.TriggerEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, CurrentStakeValue);
            return CurrentStakeValue;
        }

        public int RTP => 0;

        #endregion
    }
}
