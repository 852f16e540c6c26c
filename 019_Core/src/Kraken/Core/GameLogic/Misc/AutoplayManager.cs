using Kraken.Core.Events;
using Kraken.Core.Platform;

namespace Kraken.Core.GameLogic.Misc
{
    /// <summary>
    /// Subclasses supply the stake, the per-game limit rule and the UI hooks. This base class keeps
    /// the count of queued games and recalculates whenever credit changes.
    /// </summary>
    public abstract class AutoplayManager : Object
    {
        protected int _MaxAutoplayGames;
        public int GamesAddedToAutoplay { get; set; }
        public bool AutoplaysAreActive { get; set; }


        /// <summary>
        /// Called every time we recalculate the autoplay values. Typically in your override you just execute some code like
        /// autoplayUiElement.SetValue(furtherToAdd);
        /// </summary>
        public abstract void OnRecalculatedValues(Currency furtherToAdd);
        /// <summary>
        /// Executed when autoplay is enabled and then games are added. Consider this a good place to toggle play buttons into autoplay buttons, autoplay UI elements etc.
        /// but then you could just as easily place it in the OnReCalculated method..
        /// </summary>
        public abstract void OnGamesAdded();
        /// <summary>
        /// Executed when autoplay is disabled and then cleared. Consider this a good place to toggle play buttons into the original play button UI elements etc.
        /// but then you could just as easily place it in the OnReCalculated method..
        /// </summary>
        public abstract void OnAutoplaysCleared();

        protected AutoplayManager(int maxAutoplays)
        {
            _MaxAutoplayGames = maxAutoplays;
            // This calls the abstract members before the subclass constructor body has run, so
            // overrides must not depend on fields that the subclass constructor sets.
            RecalculateAutoplayValues();
            EventsService.HookEvent(Events.Defined.Pal.OnCreditChange, OnCreditChange);
        }

        public void RecalculateAutoplayValues()
        {
            // AutoplaysAreActive is only ever cleared here, once the queue reaches zero; nothing
            // in this class sets it to true.
            if (GamesAddedToAutoplay == 0)
            {
                AutoplaysAreActive = false;
            }
            OnRecalculatedValues(GetPotentialAutoplayCurrency());
        }

        public Currency GetPotentialAutoplayCurrency()
        {
            int gamesToAdd = 0;
            Currency credit = PalGateway.ActivePal.GetCreditBank(true);
            Currency gameCost = GetStake();

            // Credit already committed to queued games is removed first, and the multiplication is
            // done in long. For example, credit 1000 with stake 50 and 4 queued leaves 800.
            credit -= (Currency)((long)gameCost * GamesAddedToAutoplay);
            Currency valueOfGames = (Currency)0;
            // The loop only stops when IsAutoplayPossible returns false, so an override must
            // eventually refuse as credit falls or gamesToAdd grows.
            while (IsAutoplayPossible(valueOfGames, credit, gamesToAdd))
            {
                credit -= gameCost;
                valueOfGames += gameCost;
                gamesToAdd++;
            }
            return valueOfGames;
        }

        private void OnCreditChange(object obj)
        {
            RecalculateAutoplayValues();
        }

        /// <summary>
        /// Adds as many autoplays as IsAutoplayPossible allows for the current stake and credit
        /// </summary>
        public void AttemptAddAutoplay(Currency stake)
        {
            int possibleAutoplays = 0;
            Currency potentialAutoplayCost = (Currency)0;
            Currency credit = PalGateway.ActivePal.GetCreditBank(false);

            credit -= (Currency)((long)stake * GamesAddedToAutoplay);

            while (IsAutoplayPossible(potentialAutoplayCost, credit, possibleAutoplays))
            {
                potentialAutoplayCost += stake;
                credit -= stake;
                possibleAutoplays++;
            }
            // All affordable games are queued in one call, not one per call.
            GamesAddedToAutoplay += possibleAutoplays;
            RecalculateAutoplayValues();
            if (possibleAutoplays > 0)
            {
                OnGamesAdded();
            }
        }

        public abstract bool IsAutoplayPossible(Currency toAdd, Currency credit, int gamesToAdd);

        public void AttemptClearAutoplay()
        {
            // Returning early means OnAutoplaysCleared is not raised when the queue is already
            // empty.
            if (GamesAddedToAutoplay == 0)
                return;

            AutoplaysAreActive = false;
            GamesAddedToAutoplay = 0;
            RecalculateAutoplayValues();

            OnAutoplaysCleared();
        }

        public bool CanAddToAutoplay(Currency stake)
        {
            if (GamesAddedToAutoplay == _MaxAutoplayGames)
                return false;
            // Credit left after queued games must be strictly greater than the stake. For example,
            // 500 credit, stake 100 and 4 queued leaves 100, which returns false.
            return (PalGateway.ActivePal.GetCreditBank(false) - (Currency)((long)stake * GamesAddedToAutoplay)) > stake;
        }

        public abstract Currency GetStake();

        public void ConsumeOneAutoplay()
        {
            GamesAddedToAutoplay--;
            // Consuming the last game lets the recalculation switch AutoplaysAreActive off.
            RecalculateAutoplayValues();
        }
    }
}
