/*
 * Keeps a count of queued autoplay games that the credit bank can pay for at the current stake.
 * AddAutoplays and AddAutoplaysByGames fill the count, UseAutoplay spends one per game, and the
 * last one raises FinalAutoplay so the queue is cleared when GameRoundEnded arrives. The
 * round-in-progress flag is kept up to date by the two round events hooked in Init. It decides
 * whether ClearAutoplay switches autoplay off at once or leaves that to the round's end. Stake,
 * maximum count and default credit come from delegates that are read again on every call, so later
 * changes to them are picked up.
 */
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Platform;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;
using System;

namespace Kraken.Core.SlotTemplate.Controllers
{
	public class AutoplayController : Object
	{
        /// <summary>
        /// Credit that a single AddAutoplays request tries to cover; it also caps
        /// AvailableAutoCredit.
        /// </summary>
        private readonly Func<Currency> _DefaultAutoplayAdd;
        private readonly Func<int> _MaxAutoplayGames;
        private Func<Currency> _RetrieveCurrentStakeValue;

        /// <summary>
        /// Number of queued games still to play; each one counts as one stake reserved out of the
        /// bank.
        /// </summary>
        private int _GamesAddedToAutoPlay;

        private bool _AutoplayActive;
        public virtual int MaxAutoplayGames
        {
            get { return _MaxAutoplayGames(); }
        }

        private void SetAutoplayActive(bool active)
        {
            _AutoplayActive = active;
        }

        protected bool _GameRoundInProgress;

		public bool FinalAutoplay { get; private set; }

        public int AutoplayGamesRemaining
        {
            get { return _GamesAddedToAutoPlay; }
        }

        public bool AutoplayActive
        {
            get { return _AutoplayActive; }
        }

        public AutoplayController(Func<Currency> retrieveStakeValue, Func<int> maxAutoplayGames, Func<Currency> defaultAutoplayAdd)
        {
            _RetrieveCurrentStakeValue = retrieveStakeValue;
            _DefaultAutoplayAdd = defaultAutoplayAdd;
            _MaxAutoplayGames = maxAutoplayGames; 
            _GamesAddedToAutoPlay = 0;
            SetAutoplayActive(false);
        }

        public void Init()
        {
            EventsService.HookEvent(SlotEvents.GameRoundStarted, GameRoundStart);
            EventsService.HookEvent(SlotEvents.GameRoundEnded, EndGameRound);
        }

        private void PlayFinalAutoplay()
        {
            FinalAutoplay = true;
        }

        public void GameRoundStart(object data = null)
        {
            _GameRoundInProgress = true;
        }

        /// <summary>
        /// The flag is cleared first so that ClearAutoplay sees no round running and turns autoplay
        /// off. FinalAutoplay is then dropped so the next round starts without it.
        /// </summary>
        private void EndGameRound(object data = null)
        {
            _GameRoundInProgress = false;
            
            if (!FinalAutoplay)
            {
                return;
            }

            ClearAutoplay();

            Logger.Log(Logger.LogType.PLATFORM, $"Autoplays ended - total autoplays: {_GamesAddedToAutoPlay}");
	        
            FinalAutoplay = false;
        }

        /// <summary>
        /// Zeroes the queue at once. During a round, autoplay stays active and FinalAutoplay is
        /// set, so EndGameRound finishes the clear when the round ends.
        /// </summary>
        public void ClearAutoplay()
        {
            if (!_GameRoundInProgress)
            {
                SetAutoplayActive(false);
            }

	        FinalAutoplay = _GameRoundInProgress;
            
            _GamesAddedToAutoPlay = 0;
           
			Logger.Log(Logger.LogType.PLATFORM, $"Autoplays cancelled - total autoplays: {_GamesAddedToAutoPlay}");
        }

        /// <summary>
        /// Called once per autoplay game; when the count reaches zero or below, FinalAutoplay is
        /// raised.
        /// </summary>
        public void UseAutoplay()
        {
            _GamesAddedToAutoPlay--;

            Logger.Log(Logger.LogType.PLATFORM, $"Autoplay consumed: {_GamesAddedToAutoPlay} remaining");

            if (_GamesAddedToAutoPlay <= 0)
            {
                PlayFinalAutoplay();
            }
        }

        /// <summary>
        /// Adds up to gamesToAdd games, one for each stake the bank still covers after a stake is
        /// reserved for every game already queued, and stops at MaxAutoplayGames. Example: bank
        /// 1000, stake 100, 3 queued, 10 requested, max 50: 700 remains, 7 are added, total 10.
        /// </summary>
        private void AddAutoplaysByGames(int gamesToAdd)
        {
            var bank = PalGateway.ActivePal.GetCreditBank(true);
            var stakeValue = _RetrieveCurrentStakeValue();

            bank -= (Currency)(int)_GamesAddedToAutoPlay*stakeValue;

            var startingAutospalys = _GamesAddedToAutoPlay;

            while (bank >= stakeValue && gamesToAdd > 0 && _GamesAddedToAutoPlay < MaxAutoplayGames)
            {
                bank -= stakeValue;
                _GamesAddedToAutoPlay++;
                gamesToAdd--;
            }

            if (_GamesAddedToAutoPlay > 0)
            {
                SetAutoplayActive(true);
            }

            var gamesAdded = _GamesAddedToAutoPlay - startingAutospalys;
            if (gamesAdded <= 0)
            {
                return;
            }
            Logger.Log(Logger.LogType.PLATFORM, $"Autoplays added - {gamesAdded} game(s) - Total autoplays {_GamesAddedToAutoPlay}");
        }

        /// <summary>
        /// The number of games requested is the default credit divided by the stake in whole
        /// numbers; for example, 250 / 100 gives 2.
        /// </summary>
        public void AddAutoplays()
        {
            var autoplayCredit = _DefaultAutoplayAdd();
            var stakeValue = _RetrieveCurrentStakeValue();

            AddAutoplaysByGames((int)autoplayCredit / (int)stakeValue);
        }

        /// <summary>
        /// Credit left after queued games are reserved, capped at the default add, rounded down to
        /// whole stakes, capped by the free max slots and never below zero. Example: bank 1000,
        /// stake 100, 2 queued, default 500, max 5: 800, capped to 500, 5 games, capped to 3,
        /// returns 300. knownCredit, when given, replaces the bank query.
        /// </summary>
        public Currency AvailableAutoCredit(Currency? knownCredit = null)
        {
            var stakeValue = _RetrieveCurrentStakeValue();
            var bank = knownCredit ?? PalGateway.ActivePal.GetCreditBank();

            var currentReserved = stakeValue*(Currency) _GamesAddedToAutoPlay;

            var currentBankDiff = bank - currentReserved;

            var defaultAutoCredit = _DefaultAutoplayAdd();

            if (currentBankDiff >= defaultAutoCredit)
            {
                currentBankDiff = defaultAutoCredit;
            }

            var possibleGames = (int) currentBankDiff/(int) stakeValue;
            if (possibleGames > MaxAutoplayGames - _GamesAddedToAutoPlay)
            {
                possibleGames = MaxAutoplayGames - _GamesAddedToAutoPlay;
            }

            currentBankDiff = (Currency)possibleGames*stakeValue;

            return (Currency)Math.Max((int) currentBankDiff, 0);
        }

        public int AvailableGames(Currency? knownCredit = null)
        {
            return (int) AvailableAutoCredit(knownCredit) > 0 ? (int) AvailableAutoCredit(knownCredit)/(int)_RetrieveCurrentStakeValue() : 0;
        }

        /// <summary>
        /// True when the queue is full, or when the bank minus the queued stakes cannot pay one
        /// more; for example, bank 250, stake 100 and 2 queued leave 50, which is below 100.
        /// </summary>
        public bool IsMaxGamesReached()
        {
            if (_GamesAddedToAutoPlay >= MaxAutoplayGames)
            {
                return true;
            }

            var bank = PalGateway.ActivePal.GetCreditBank(false);
            var stakevalue = _RetrieveCurrentStakeValue();

            return (bank - ((Currency)_GamesAddedToAutoPlay * stakevalue)) < stakevalue;
        }

        /// <summary>
        /// Drops the stake delegate and unhooks the round events from Init, so methods that read
        /// the stake cannot be used afterwards.
        /// </summary>
        public override void Dispose()
        {
            _RetrieveCurrentStakeValue = null;

            EventsService.UnHookEvent(SlotEvents.GameRoundStarted, GameRoundStart);
            EventsService.UnHookEvent(SlotEvents.GameRoundEnded, EndGameRound);
        }
    }
}
