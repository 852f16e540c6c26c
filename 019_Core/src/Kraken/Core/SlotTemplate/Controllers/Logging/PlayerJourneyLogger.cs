/*
 * Builds a one-line summary of each game cycle from event callbacks: how the round was started,
 * the primary stake, the gamble stake, the gamble win and saved amount, and how the cycle ended.
 * Init hooks button, idle, stake, round and gamble events, calls Reset to clear the per-cycle
 * fields, and records the current stake. Each private handler casts the event data and forwards it
 * to a protected virtual On... method, so subclasses can change behaviour without touching the
 * hooks. GetLog joins the fields into key=value pairs separated by semicolons, and Dispose unhooks
 * the same events.
 */
using System;
using Kraken.Core.Input;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.Platform;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;
using Kraken.Core.SlotTemplate.Stats;

namespace Kraken.Core.SlotTemplate.Controllers.Logging
{
    public class PlayerJouneryLogger : Object
    {
        private string _GameCycleLog;
        private string _GamePrimaryStake;

        private string _GameGambleStake;
        private string _GameGambleWin;
        private string _GameGambleSaved;

        private string _GamePrimaryFeatureWin;

        private string _GameSecondaryFeatureWins;

        private string _GameCycleEnded;

        /// <summary>
        /// True until the first round starts; on that first cycle a start-button press gets the
        /// plain code.
        /// </summary>
        private bool _FirstGameCycle = true;
        /// <summary>
        /// True from idle entry or Reset until the next round starts; stake changes are recorded
        /// only while it is set.
        /// </summary>
        private bool _WaitingGameStart;

        /// <summary>
        /// Stake at the last round start, compared with the current stake to choose the start code.
        /// </summary>
        private Currency _PreviousStake;

        /// <summary>
        /// Read from the connector on every access.
        /// </summary>
        private Currency _CurrentStake
        {
            get { return NativeGame.Connector.CurrentStakeValue; }
        }

       
        private bool _StakeChanged;

        /// <summary>
        /// -1 means no start press has been seen since the last round start, and 0 is set by a
        /// start-button press. The value picks the branch in CalculateGameRoundStartString.
        /// </summary>
        private int _StartPressedIndex;

        public PlayerJouneryLogger()
        { }
        
        public void Init()
        {
            EventsService.HookEvent(Kraken.Core.Events.Defined.Input.ButtonPressed, ClickablePressed);

            EventsService.HookEvent(IdleEvents.IdleStateEntered, IdleEntered);
            EventsService.HookEvent(StakeEvents.StakeChangedTo, StakeChanged);

            EventsService.HookEvent(IdleEvents.IdleStateExitted, IdleExitted);
            EventsService.HookEvent(SlotEvents.GameRoundStarted, GameRoundStarted);

            EventsService.HookEvent(GambleEvents.OnEnterGamble, EnterGamble);
            EventsService.HookEvent(GambleEvents.OnGambleSave, SaveGamble);
            EventsService.HookEvent(GambleEvents.OnPerformGamble, PerformGamble);
            EventsService.HookEvent(GambleEvents.OnExitGamble, ExitGamble);

            EventsService.HookEvent(SlotEvents.GameRoundEndProcess, GameRoundEnded);

            Reset();

            _PreviousStake = _CurrentStake;
        }

        /// <summary>
        /// Leaves _FirstGameCycle, _PreviousStake, the primary stake and the end code as they are.
        /// </summary>
        public void Reset()
        {
            _WaitingGameStart = true;
            _GameCycleLog = "";
            _StartPressedIndex = -1;
            _StakeChanged = false;
            _GameGambleStake = "";
            _GameGambleSaved = "";
            _GameGambleWin = "";
        }

        private void IdleEntered(object data)
        {
            OnIdleEntered();
        }

        private void StakeChanged(object data)
        {
            OnStakeChanged((Currency)data);
        }

        private void ClickablePressed(object data)
        {
            OnClickablePressed((ClickableObject)data);
        }

        private void IdleExitted(object data)
        {
            OnIdleExitted();
        }

        private void GameRoundStarted(object data)
        {
            OnGameRoundStarted();
        }

        private void EnterGamble(object data)
        {
            OnEnterGamble((Currency) data);
        }

        private void SaveGamble(object data)
        {
            OnSaveGamble((Currency) data);
        }

        private void PerformGamble(object data)
        {
            OnPerformGamble((Currency) data);
        }

        private void ExitGamble(object data)
        {
            OnExitGamble((Currency) data);
        }

        private void GameRoundEnded(object dat)
        {
            OnGameRoundEnd();
        }

        protected virtual void OnIdleEntered()
        {
            _WaitingGameStart = true;
        }

        /// <summary>
        /// Only changes made while waiting for a round start set the flag; changes during a round
        /// are ignored.
        /// </summary>
        protected virtual void OnStakeChanged(Currency newStake)
        {
            if (!_WaitingGameStart) return;
            _StakeChanged = true;
        }

        /// <summary>
        /// Compares the name with GameConstants.StartButtonName; other clickables leave the index
        /// unchanged.
        /// </summary>
        protected virtual void OnClickablePressed(ClickableObject clickable)
        {
            if (clickable.Name.Equals(GameConstants.StartButtonName))
                _StartPressedIndex = 0;
        }

        protected virtual void OnIdleExitted() { }

        /// <summary>
        /// The start string is computed while _FirstGameCycle and _PreviousStake still hold the
        /// last cycle's values. Only then are they updated and the start index reset for the next
        /// round.
        /// </summary>
        protected virtual void OnGameRoundStarted()
        {
            _WaitingGameStart = false;
            CalculateGameRoundStartString();
            _StartPressedIndex = -1;
            _FirstGameCycle = false;
            _PreviousStake = _CurrentStake;
        }

        protected virtual void OnEnterGamble(Currency currency) { }

        protected virtual void OnSaveGamble(Currency currency)
        {
            _GameGambleSaved = currency.ToString();
        }

        protected virtual void OnPerformGamble(Currency staked)
        {
            _GameGambleStake = staked.ToString();
        }

        protected virtual void OnExitGamble(Currency currency)
        {
            _GameGambleWin = currency.ToString();
        }

        /// <summary>
        /// With no start press, active autoplay gives AP and otherwise NS. With index 0, the first
        /// cycle gives SB. Later cycles give SBRB when the stake is unchanged and no change event
        /// arrived, SBMRB when change events arrived but the stake ended equal to the previous one,
        /// and SB when the stake differs. Index 1 follows the same rules with the HB codes, and any
        /// other index gives NS. Example: second round, start pressed, stake changed from 100 to
        /// 200 and back to 100 gives SBMRB.
        /// </summary>
        protected virtual void CalculateGameRoundStartString()
        {
            switch (_StartPressedIndex)
            {
                case -1:
                    if (NativeGame.AutoplayController.AutoplayActive)
                    {
                        _GameCycleLog = "AP";
                        break;
                    }
                    _GameCycleLog = "NS";
                    break;
                case 0:
                    if (_FirstGameCycle)
                    {
                        _GameCycleLog = "SB";
                    }
                    else if (!_StakeChanged && _CurrentStake == _PreviousStake)
                    {
                        _GameCycleLog = "SBRB";
                    }
                    else if (_StakeChanged && _CurrentStake == _PreviousStake)
                    {
                        _GameCycleLog = "SBMRB";
                    }
                    else
                        _GameCycleLog = "SB";
                    break;
                case 1:
                    if (_FirstGameCycle)
                    {
                        _GameCycleLog = "HB";
                    }
                    else if (!_StakeChanged && _CurrentStake == _PreviousStake)
                    {
                        _GameCycleLog = "HBRB";
                    }
                    else if (_StakeChanged && _CurrentStake == _PreviousStake)
                    {
                        _GameCycleLog = "HBMRB";
                    }
                    else
                        _GameCycleLog = "HB";
                    break;
                default:
                    _GameCycleLog = "NS";
                    break;
            }

            // The primary stake is recorded at round start whichever code was chosen.
            _GamePrimaryStake = _CurrentStake.ToString();
        }
		
        protected virtual void OnGameRoundEnd()
        {
            // A gamble stake recorded this cycle gives PC; otherwise the end code is GC.
            if (!string.IsNullOrEmpty(_GameGambleStake))
            {
                _GameCycleEnded = "PC";
            }
            else
            {
                _GameCycleEnded = "GC";
            }
        }

        public virtual string GetLog()
        {
            // Keys always appear in the order ST, PS, GS, SW, FW, GW, WC, ET, each followed by
            // ';'. Null or empty fields leave the value after '=' blank.
            return "ST=" + _GameCycleLog + ";PS=" + _GamePrimaryStake + ";GS=" + _GameGambleStake + ";SW=" +
                   _GamePrimaryFeatureWin + ";FW=" + _GameSecondaryFeatureWins + ";GW=" + _GameGambleWin + ";WC=" + _GameGambleSaved + ";ET=" + _GameCycleEnded + ";";
        }

	    public override void Dispose()
	    {
			// Unhooks every event hooked in Init, using the same handlers.
			EventsService.UnHookEvent(Kraken.Core.Events.Defined.Input.ButtonPressed, ClickablePressed);

			EventsService.UnHookEvent(IdleEvents.IdleStateEntered, IdleEntered);
			EventsService.UnHookEvent(StakeEvents.StakeChangedTo, StakeChanged);

			EventsService.UnHookEvent(IdleEvents.IdleStateExitted, IdleExitted);
			EventsService.UnHookEvent(SlotEvents.GameRoundStarted, GameRoundStarted);

			EventsService.UnHookEvent(GambleEvents.OnEnterGamble, EnterGamble);
			EventsService.UnHookEvent(GambleEvents.OnGambleSave, SaveGamble);
			EventsService.UnHookEvent(GambleEvents.OnPerformGamble, PerformGamble);
			EventsService.UnHookEvent(GambleEvents.OnExitGamble, ExitGamble);

			EventsService.UnHookEvent(SlotEvents.GameRoundEndProcess, GameRoundEnded);
	    }
    }
}
