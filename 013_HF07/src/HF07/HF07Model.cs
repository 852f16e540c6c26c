/*
 * Holds the tunable settings and the running winnings for the Opera House heist. The Editable
 * defaults apply until ParseData reads the server string through Hf07OperaHouseParser. That call
 * replaces the timer, hit counts and coin counts, and keeps the parser for later lookups. Each
 * coin tap then goes through CoinCollected, which asks the parser for that tap's value and adds it
 * to CurrentWin. The tutorial settings are never touched by ParseData, so they keep their Editable
 * defaults.
 */
using HF07.Stage1;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;
using HeistReaders.Heists;

namespace HF07
{
    public class HF07Model : IHeistModel
    {
        [Editable(Value = "40", Min = "1", Max = "300", Description = "Duration (seconds) of heist")]
        public float HeistDuration { get; set; } = 40;


        [Editable(Value = "40", Min = "1", Max = "100", Description = "How many hits it takes to break the doors")]
        public int DoorSmashesRequired { get; private set; } = 40;

        [Editable(Value = "30", Min = "1", Max = "100", Description = "Hits to break Safe")]
        public int SafeHitsRequired { get; set; } = 30;

        [Editable(Value = "40", Min = "1", Max = "100", Description = "Coins in desk coin pile")]
        public int SafeCoinsRequired { get; set; } = 40;

        [Editable(Value = "15", Min = "1", Max = "100", Description = "Hits to break Desk")]
        public int DeskHitsRequired { get; set; } = 15;

        [Editable(Value = "25", Min = "1", Max = "100", Description = "Coins in Desk pile")]
        public int DeskCoinsRequired { get; set; } = 25;

        [Editable(Value = "20", Min = "1", Max = "100", Description = "Hits to break Drawers")]
        public int DrawerHitsRequired { get; set; } = 20;

        [Editable(Value = "35", Min = "1", Max = "100", Description = "Coins in Drawers pile")]
        public int DrawerCoinsRequired { get; set; } = 35;

        private Hf07OperaHouseParser _Model;

        public long CurrentWin { get; private set; }

        public long MaxWin { get; private set; }

        /// <summary>
        /// Fraction of the maximum won so far, for example 250 of 1000 gives 0.25.
        /// </summary>
        public double PercentageWon => (double)this.CurrentWin / (double)this.MaxWin;

        /// <summary>
        /// Needs ParseData first, since _Model is only created there.
        /// </summary>
        public long GetStarsWon() => _Model.StarsWon(CurrentWin);


        /// <summary>
        /// Must run before CoinCollected or GetStarsWon. It builds a fresh parser on every call and
        /// resets the coin counter, but it leaves CurrentWin as it is.
        /// </summary>
        public void ParseData(string serverString, long maxWin)
        {
            _Model = new Hf07OperaHouseParser();
            _Model.Read(serverString, maxWin);

            MaxWin = maxWin;

            DoorSmashesRequired = _Model.DoorHits;
            HeistDuration = (float)_Model.Timer;
            SafeHitsRequired = _Model.SafeHits;
            SafeCoinsRequired = _Model.SafeCashHits;
            DrawerHitsRequired = _Model.DrawerHits;
            DrawerCoinsRequired = _Model.DrawerCashHits;
            DeskHitsRequired = _Model.CabinetHits;
            DeskCoinsRequired = _Model.CabinetCashHits;

            _CoinsCollected = 0;
        }

        public bool Stage1Completed { get; set; }

        int _CoinsCollected;

        public long CoinCollected(int maxTaps, int currentTaps)
        {
            // Total coin taps across all three piles; with the Editable defaults this is 25 + 40 +
            // 35 = 100.
            var noTapsRequired = DeskCoinsRequired + SafeCoinsRequired + DrawerCoinsRequired;

            // The parser prices this tap from the total and the number of coins already collected,
            // so the value depends on call order.
            var value = _Model.GetTapValue(noTapsRequired, _CoinsCollected);

            if (CurrentWin < MaxWin)
            {
                CurrentWin += value;
                
            }
            else
            {
                // Once the win has reached MaxWin it is pinned there, but the computed value is
                // still returned to the caller.
                CurrentWin = MaxWin;
                
            }

            // Counted after pricing, so the first tap is priced with 0 collected.
            _CoinsCollected++;

            return value;
        }

        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;

        [Editable(Value = "10", Min = "1", Max = "99", Description = "How many taps to break tutorial doors")]
        public int TutorialSmashDoorCount { get; set; } = 10;

        [Editable(Value = "1", Min = "1", Max = "10", Description = "Tutorial door taps to stop tap hand")]
        public int TutorialTapDisappear { get; set; } = 1;

        [Editable(Value = "6", Min = "1", Max = "9", Description = "Tutorial door taps to trigger prompt")]
        public int TutorialKeepSmashingAfterTaps { get; set; } = 6;

        [Editable(Value = "5", Min = "1", Max = "99", Description = "Taps to break desk in tutorial")]
        public int TutorialDeskTaps { get; set; } = 5;

        [Editable(Value = "5", Min = "1", Max = "99", Description = "Taps to collect all tutorial coins")]
        public int TutorialDeskCoinTaps { get; set; } = 5;
    }
}
