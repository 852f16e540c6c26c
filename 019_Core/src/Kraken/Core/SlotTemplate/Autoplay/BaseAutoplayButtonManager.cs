/*
 * Keeps the autoplay controls in step with game state, stake and credit by reducing them to one
 * Configuration value, which it recomputes and applies after each relevant event. Event handlers
 * update the internal idle or in-game state and the credit gate, and then call ApplyConfiguration.
 * That method runs CalculateConfiguration and, if the button panel is unlocked, passes the result
 * and the previous value to subclass hooks and raises the ready or cancelled autoplay events.
 * Subclasses supply the autoplay counts, the stake and how an autoplay is used or cleared, and
 * Init must be called to hook events.
 */
using System;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.SlotTemplate.ButtonPanel;
using Kraken.Core.SlotTemplate.Buttons;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.HardwareButtons;

namespace Kraken.Core.SlotTemplate.Autoplay
{
    public abstract class BaseAutoplayButtonManager : GameObject
    {
        /// <summary>
        /// Defaults to IDLE as the enum's first member. It becomes IN_GAME on GameRoundStarted and
        /// IDLE on IdleStateEntered.
        /// </summary>
        private State _InternalState;

        /// <summary>
        /// Set when a round starts without autoplay. The stake, credit and idle handlers stay
        /// unhooked for that round and are rehooked when the round ends.
        /// </summary>
        private bool _DisableUntilIdle;
        private bool _ReapplyConfiguration;

        protected bool _HardwareStartMapped;

        /// <summary>
        /// Setting true recomputes and applies the configuration at once. Setting false only stores
        /// the flag.
        /// </summary>
        public bool ReapplyConfiguration
        {
            get => _ReapplyConfiguration;
            set
            {
                _ReapplyConfiguration = value;
                if(!value)
                    return;
                ApplyConfiguration();
            }
        }

        protected readonly BaseButtonPanel _ButtonPanel;

        protected abstract bool IsAutoplayActive { get; }
        protected abstract int MaxAutoplays { get; }
        protected abstract int AutoplaysRemaining { get; }
        protected abstract Currency CurrentStake { get; }
        protected bool InGame => _InternalState == State.IN_GAME;

        protected BaseAutoplayButtonManager(BaseButtonPanel buttonPanel) : base(true, false)
        {
            _ButtonPanel = buttonPanel;
        }

        public virtual void Init()
        {
            HookEvents();
            ApplyConfiguration();
        }

        /// <summary>
        /// IdleStateEntered gets two handlers: one for the credit check and one for the subclass
        /// idle hook. Passing false toggles only the non-round handlers, so the round start and end
        /// handlers stay hooked and ExitGameRound can rehook the others.
        /// </summary>
        protected virtual void HookEvents(bool includeGameRound = true)
        {
            EventsService.HookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, DefinedIdleStateEntered);
            EventsService.HookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, StakeChanged);
            EventsService.HookEvent(Kraken.Core.Events.Defined.Pal.OnCreditChange, CreditChanged);
            EventsService.HookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, IdleEntered);
            if (!includeGameRound)
                return;
            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundStarted, EnterGameRound);
            EventsService.HookEvent(DefinedTemplateEvents.SlotEvents.GameRoundEnded, ExitGameRound);
        }

        private void IdleEntered(object data)
        {
            OnIdleEntered();
        }

        protected virtual void OnIdleEntered()
        {

        }

        /// <summary>
        /// Without active autoplay, the round runs with the manager muted and autoplays cancelled.
        /// With autoplay, one game is consumed first, so the following ApplyConfiguration sees
        /// InGame and moves GAMES_BANKED to PLAYING_GAMES. Autoplay is then cancelled if the
        /// controller reports it inactive or no games remain, for example after the last of 1
        /// banked game is used.
        /// </summary>
        private void EnterGameRound(object data)
        {
            _InternalState = State.IN_GAME;
            if (!IsAutoplayActive)
            {
                _DisableUntilIdle = true;
                UnHookEvents(false);
                CancelAutoplays();
            }
            else
            {
                UseAutoplay();
                ApplyConfiguration();
                if (!IsAutoplayActive)
                    CancelAutoplays();
                // Maps the hardware START button onto the on-screen start button while autoplay
                // runs. CancelAutoplays removes the mapping.
                StartButtonHardwareMapping(true);
                EventsService.TriggerEvent(DefinedTemplateEvents.AutoplayEvents.AutoplayConsumed);
                if (AutoplaysRemaining <= 0)
                    CancelAutoplays();
            }
            OnEnterGameRound();
        }

        protected virtual void OnEnterGameRound()
        {
        }



        private void ExitGameRound(object obj)
        {
            if (_DisableUntilIdle)
            {
                _DisableUntilIdle = false;
                HookEvents(false);
            }
            OnExitGameRound();
        }

        protected virtual void OnExitGameRound()
        {
            
        }

        /// <summary>
        /// The single state that drives the autoplay controls. CalculateConfiguration moves between
        /// these states, and AssessConfigurations reacts when the value changes.
        /// </summary>
        public enum Configuration
        {
            NO_GAMES_BANKED,
            GAMES_BANKED,
            PLAYING_GAMES,
            FULL_DEACTIVATED,
            MAX_GAMED_BANKED,
        }

        protected Configuration _ButtonConfig = Configuration.FULL_DEACTIVATED;
        private Configuration _PreviousButtonConfig = Configuration.FULL_DEACTIVATED;

        private void DefinedIdleStateEntered(object obj)
        {
            _InternalState = State.IDLE;
            CheckEnoughCreditToActivate(PalGateway.ActivePal.GetCreditBank(true));
            ApplyConfiguration();
        }

        /// <summary>
        /// If credit is below the stake, the configuration is forced to FULL_DEACTIVATED. Otherwise
        /// it is lifted out of FULL_DEACTIVATED to NO_GAMES_BANKED, so CalculateConfiguration can
        /// work on it, and any other state is kept. Callers shown here ignore the return value.
        /// </summary>
        private bool CheckEnoughCreditToActivate(Currency credit)
        {
            var stakeValue = CurrentStake;
            var enoughCredit = credit >= stakeValue;
            if (!enoughCredit)
            {
                _ButtonConfig = Configuration.FULL_DEACTIVATED;
                return enoughCredit;
            }

            if (_ButtonConfig == Configuration.FULL_DEACTIVATED)
                _ButtonConfig = Configuration.NO_GAMES_BANKED;
            return enoughCredit;
        }

        /// <summary>
        /// Autoplays are cancelled before the credit check because the banked games were valued at
        /// the previous stake.
        /// </summary>
        private void StakeChanged(object obj)
        {
            CancelAutoplays();
            CheckEnoughCreditToActivate(PalGateway.ActivePal.GetCreditBank(true));
            ApplyConfiguration();
        }

        /// <summary>
        /// Lifts the config out of FULL_DEACTIVATED before the check, so the check decides afresh
        /// against the new credit. The event payload must be a Currency for the cast to succeed.
        /// </summary>
        private void CreditChanged(object obj)
        {
            if (_ButtonConfig == Configuration.FULL_DEACTIVATED)
                _ButtonConfig = Configuration.NO_GAMES_BANKED;
            CheckEnoughCreditToActivate((Currency)obj);
            ApplyConfiguration();
        }

        protected virtual void UnHookEvents(bool includeGameRound = true)
        {
            EventsService.UnHookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, DefinedIdleStateEntered);
            EventsService.UnHookEvent(DefinedTemplateEvents.StakeEvents.StakeChangedTo, StakeChanged);
            EventsService.UnHookEvent(Kraken.Core.Events.Defined.Pal.OnCreditChange, CreditChanged);
            EventsService.UnHookEvent(DefinedTemplateEvents.IdleEvents.IdleStateEntered, IdleEntered);
            if (!includeGameRound)
                return;
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundStarted, EnterGameRound);
            EventsService.UnHookEvent(DefinedTemplateEvents.SlotEvents.GameRoundEnded, ExitGameRound);
        }

        /// <summary>
        /// Only a StartButton whose type is not STOP_AUTOPLAY is ignored. Any other object,
        /// including a null or a non-StartButton payload, cancels autoplays.
        /// </summary>
        public virtual void OnStartButtonPressed(object obj)
        {
            if (obj is StartButton btn && btn.StartType != StartButton.ButtonType.STOP_AUTOPLAY)
                return;    //if cancel autoplay start button not pressed then ignore press
            CancelAutoplays();
        }

        /// <summary>
        /// The checks run in order: FULL_DEACTIVATED is left unchanged, GAMES_BANKED becomes
        /// PLAYING_GAMES during a round, 0 remaining gives NO_GAMES_BANKED, the maximum gives
        /// MAX_GAMED_BANKED, and any other positive count gives GAMES_BANKED. A negative count
        /// leaves the config as it was. Outside a round, PLAYING_GAMES falls through to the count
        /// checks.
        /// </summary>
        protected virtual void CalculateConfiguration()
        {
            if (_ButtonConfig == Configuration.FULL_DEACTIVATED)
                return; // No Credit avaliable
            var gamesRemaining = AutoplaysRemaining;
            if (InGame)
            {
                if (_ButtonConfig == Configuration.GAMES_BANKED)
                {
                    _ButtonConfig = Configuration.PLAYING_GAMES;
                    return;
                }
            }

            if (gamesRemaining == 0)
            {
                _ButtonConfig = Configuration.NO_GAMES_BANKED;
                return; // No normal games banked
            }

            if (IsMaxGamesReached())
            {
                _ButtonConfig = Configuration.MAX_GAMED_BANKED;
                return;
            }

            if (gamesRemaining > 0)
                _ButtonConfig = Configuration.GAMES_BANKED;
        }

        /// <summary>
        /// True when the count equals the maximum, or when the credit left after paying for the
        /// banked games is less than one stake. For example, with credit 10.00 and stake 1.00, 9
        /// banked games leave 1.00, which is not below 1.00, so the result is false; 10 banked
        /// games leave 0.00, which gives true.
        /// </summary>
        private bool IsMaxGamesReached()
        {
            if (AutoplaysRemaining == MaxAutoplays)
                return true;

            var credit = PalGateway.ActivePal.GetCreditBank(true);
            var stakeValue = CurrentStake;

            return credit - (Currency)AutoplaysRemaining * stakeValue < stakeValue;
        }

        /// <summary>
        /// _PreviousButtonConfig is updated even while the panel is locked. A change that happens
        /// while locked never reaches AutoplayDetailsChanged or the events afterwards, because the
        /// next call sees the same previous and new value.
        /// </summary>
        protected virtual void ApplyConfiguration()
        {
            CalculateConfiguration();

            if (!_ButtonPanel.Locked && !_ButtonPanel.DisableLock)
            {
                AutoplayDetailsChanged(_ButtonConfig);
                AssessConfigurations(_PreviousButtonConfig, _ButtonConfig);
            }           
            _PreviousButtonConfig = _ButtonConfig;
        }

        /// <summary>
        /// The cancelled event fires on each apply that ends in FULL_DEACTIVATED or NO_GAMES_BANKED
        /// after any state other than FULL_DEACTIVATED, including NO_GAMES_BANKED repeated. The
        /// ready hook and event fire only when the previous state was NO_GAMES_BANKED.
        /// </summary>
        protected virtual void AssessConfigurations(Configuration previousConfig, Configuration newConfig)
        {
            if (newConfig == Configuration.FULL_DEACTIVATED || newConfig == Configuration.NO_GAMES_BANKED)
            {
                if (previousConfig != Configuration.FULL_DEACTIVATED)
                    EventsService.TriggerEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysCancelled, newConfig);
            }
            if (newConfig == Configuration.GAMES_BANKED || newConfig == Configuration.MAX_GAMED_BANKED)
            {
                if (previousConfig == Configuration.NO_GAMES_BANKED)
                {
                    AutoplaysReady();
                    EventsService.TriggerEvent(DefinedTemplateEvents.AutoplayEvents.AutoplaysReady, newConfig);
                }
            }
        }

        protected virtual void AutoplayDetailsChanged(Configuration config)
        {
        }

        /// <summary>
        /// Does nothing when the panel has no button by that name. Otherwise it shows the button as
        /// INACTIVE and blocks its input.
        /// </summary>
        protected void DisableButton(string buttonName)
        {
            var button = _ButtonPanel.GetButton(buttonName);
            if (button == null)
                return;
            button.State = Button.ButtonState.INACTIVE;
            button.InputEnabled = false;
        }

        /// <summary>
        /// Active any lit autoplay buttons
        /// </summary>
        protected virtual void AutoplaysReady()
        {

        }

        /// <summary>
        /// Add autoplays game
        /// </summary>
        public virtual void AddAutoplays()
        {
            if (InGame)
                Logger.Log(Logger.LogType.NOTICE, "Autoplays have been added during a game round");
            ApplyConfiguration();
        }

        /// <summary>
        /// The subclass clears its games first. During a round the config is forced to
        /// FULL_DEACTIVATED and the start button is disabled after the apply, and the hardware
        /// START mapping is always removed.
        /// </summary>
        public void CancelAutoplays()
        {
            OnCancelAutoplays();
            if (_InternalState == State.IN_GAME)
                _ButtonConfig = Configuration.FULL_DEACTIVATED;
            ApplyConfiguration();
            if(_InternalState==State.IN_GAME)
                DisableButton(GameConstants.StartButtonName);
            StartButtonHardwareMapping(false);
        }

        /// <summary>
        /// The flag makes repeated calls with the same value do nothing, so the mapping is added or
        /// removed only once per change.
        /// </summary>
        private void StartButtonHardwareMapping(bool toAdd)
        {
            if (_HardwareStartMapped == toAdd)
                return;
            _HardwareStartMapped = toAdd;
            if (!toAdd)
                _ButtonPanel.GetButton(GameConstants.StartButtonName).RemoveHardwareMapping(HardwareMappingExtensions.HardwareButton.START);
            else
                _ButtonPanel.GetButton(GameConstants.StartButtonName).AddHardwareMapping(HardwareMappingExtensions.HardwareButton.START);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        protected abstract void UseAutoplay();
        protected abstract void OnCancelAutoplays();

        private enum State
        {
            IDLE,
            IN_GAME,
        }

        /// <summary>
        /// Unhooks every handler, including the round start and end handlers, before the base
        /// dispose.
        /// </summary>
        public override void Dispose()
        {
            UnHookEvents();
            base.Dispose();
        }
    }
}
