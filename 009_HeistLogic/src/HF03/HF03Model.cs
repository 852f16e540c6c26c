/*
 * Holds the heist's tunable values and its running winnings. ParseData must run before GetStarsWon
 * or Stage2SwipeCompleted, since both call the parser it creates. ParseData also replaces the
 * editable PlungerClicks and Stage2TotalSwipes defaults with values read from the server string.
 * Each Stage2SwipeCompleted call asks the parser for the value of the swipe at the current
 * zero-based index out of Stage2TotalSwipes, adds it to CurrentWin, then moves the index on.
 */
using Core.Common.Attributes.Heist;
using HeistReaders.Heists;

namespace HF03
{
    public class HF03Model : Core.Interfaces.Heist.IHeistModel
    {
        #region EDITABLE VALUES

        /// <summary>
        /// Total Time for Heist in (Seconds)
        /// </summary>
        [Editable(Value = "23", Min = "1", Max = "999", Description = "Total Time for Heist in (Seconds)")]
        public float TotalTimeSeconds { get; private set; } = 23f;

        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;

        /// <summary>
        /// Tutorial Plunger Clicks
        /// </summary>
        [Editable(Value = "10", Min = "1", Max = "100", Description = "Tutorial Plunger Clicks")]
        public int TutorialPlungerClicks { get; private set; } = 10;

        /// <summary>
        /// Plunger Clicks
        /// </summary>
        [Editable(Value = "30", Min = "1", Max = "999", Description = "Plunger Clicks")]
        public int PlungerClicks { get; private set; } = 30;

        /// <summary>
        /// Tutorial Swipes
        /// </summary>
        [Editable(Value = "5", Min = "1", Max = "100", Description = "S2T: Tutorial Bank Swipes")]
        public int TutorialBankSwipes { get; private set; } = 5;

        /// <summary>
        /// Percent required in the bag during the tutorial.
        /// </summary>
        [Editable(Value = "50", Min = "50", Max = "100", Description = "S2: Percent of bag required")]
        public int Stage2TutorialBagPercent { get; private set; } = 50;

        /// <summary>
        /// Swipes required on stage 2.
        /// </summary>
        [Editable(Value = "90", Min = "1", Max = "999", Description = "S2: Total swipes required")]
        public int Stage2TotalSwipes { get; private set; } = 90;

        public long CurrentWin { get; private set; }
        public long MaxWin { get; private set; }
        /// <summary>
        /// Both operands become double, so a MaxWin of zero does not throw: it yields NaN when
        /// CurrentWin is also zero and infinity otherwise.
        /// </summary>
        public double PercentageWon => (double)CurrentWin / MaxWin;

        private Hf03BankParser _Model;
        /// <summary>
        /// Zero-based index of the next swipe; a new model starts it at zero and only
        /// Stage2SwipeCompleted advances it.
        /// </summary>
        private int _CurrentSwipes;
        #endregion

        public long GetStarsWon() => _Model.StarsWon(CurrentWin);

        public void ParseData(string serverString, long maxWin)
        {
            MaxWin = maxWin;
            _Model = new Hf03BankParser();
            _Model.Read(serverString, maxWin);
            PlungerClicks = _Model.PlungerTaps;
            Stage2TotalSwipes = _Model.SwipesRequired;
        }

        public bool PlungerFailed { get; set; }

        public long Stage2SwipeCompleted()
        {
            // The index is read before the increment, so the first swipe is valued at index 0, the
            // second at 1, and so on.
            long won = _Model.GetSwipeValue(Stage2TotalSwipes, _CurrentSwipes);
            CurrentWin += won;
            _CurrentSwipes++;
            return won;
        }
    }
}
