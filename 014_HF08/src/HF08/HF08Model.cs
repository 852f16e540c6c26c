/*
 * Holds the tram heist's editable settings and its server-driven win state. ParseData must run
 * first: it builds the parser, copies its timer, hit count and tier sizes over the editable
 * defaults, and copies the low and high cash lists into arrays. Play code then reads a tier's next
 * value with GetNextItemValue and commits it with ItemCollected, which adds it to CurrentWin and
 * moves that tier's index on, so each tier pays out in list order.
 */
using System.Linq;
using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;
using HeistReaders.Heists;

namespace HF08
{
    public class HF08Model : IHeistModel
    {
        /// <summary>
        /// Kept after ParseData so GetStarsWon can ask it to turn the running win into stars.
        /// </summary>
        private Hf08TramParser _Model;
        /// <summary>
        /// Index of the next unpaid low-tier value; it only moves forward, and collecting more low
        /// items than the array holds throws IndexOutOfRangeException.
        /// </summary>
        private int _LowTierIndex;
        private long[] _LowTierValues;
        private int _HighTierIndex;
        private long[] _HighTierValues;

        #region Controls

        [Editable(Value = "0", Min = "0", Max = "1", Description = "Which wheel to use in the Tutorial (0-1) (Tutorial)")]
        public int TutorialWheel { get; set; }

        [Editable(Value = "25", Min="1", Max="9999", Description = "Timer duration (Seconds)")]
        public int Timer { get; set; } = 25;

        [Editable(Value = "40", Min = "1", Max = "9999", Description = "Hits to break a wheel")]
        public int HitsRequired { get; set; } = 40;

        [Editable(Value = "29", Min = "1", Max = "29", Description = "How many collectibles in the low value tier")]
        public int LowTierSwagItems { get; set; } = 29;

        [Editable(Value = "11", Min = "1", Max = "11", Description = "How many collectibles in the high value tier")]
        public int HighTierSwagItems { get; set; } = 11;

        [Editable(Value="80", Min="1", Max="9999", Description="Item hitbox min width (Pixels)")]
        public float MinHitBoxWidth { get; set; } = 80;

        [Editable(Value="80", Min="1", Max="9999", Description="Item hitbox min height (Pixels)")]
        public float MinHitBoxHeight { get; set; } = 80;

        public long CurrentWin { get; private set; }
        public long MaxWin { get; private set; }

        /// <summary>
        /// Fraction of the maximum won so far, e.g. CurrentWin 250 and MaxWin 1000 give 0.25; with
        /// MaxWin 0 the double division yields NaN or infinity instead of throwing.
        /// </summary>
        public double PercentageWon
        {
            get { return (double)CurrentWin / MaxWin; }
        }

        public long GetStarsWon()
        {
            return _Model.StarsWon(CurrentWin);
        }

        #region Tutotrial
        [Editable(Value = "10", Min = "1", Max = "9999", Description = "Hits to break wheel (Tutorial)")]
        public int TutorialWheelHitsRequired { get; set; } = 10;

        [Editable(Value = "10", Min = "1", Max = "29", Description = "How many collects to make in the tutorial (Tutorial)")]
        public int TutorialCollects { get; set; } = 10;
        
        [Editable(Value = "10", Min = "1", Max = "29", Description = "How many collectibles in the low value tier (Tutorial)")]
        public int TutorialLowTierSwagItems { get; set; } = 10;

        [Editable(Value = "5", Min = "1", Max = "11", Description = "How many collectibles in the high value tier (Tutorial)")]
        public int TutorialHighTierSwagItems { get; set; } = 5;

        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;

        #endregion

        #endregion

        /// <summary>
        /// Read by HF08Scenario.StageCompleted after the first stage; when true the scenario moves
        /// past every stage.
        /// </summary>
        public bool WheelBreakFailed { get; set; }

        public void ParseData(string serverString, long maxWin)
        {
            _Model = new Hf08TramParser();
            _Model.Read(serverString, maxWin);
            MaxWin = maxWin;
            // Server values replace the editable defaults for real play; the tutorial settings
            // above keep their values.
            Timer = _Model.Timer;
            HitsRequired = _Model.HitsRequired;
            LowTierSwagItems = _Model.LowTierSwagItems;
            HighTierSwagItems = _Model.HighTierSwagItems;

            _LowTierValues = _Model.LowCash.ToArray();
            _HighTierValues = _Model.HighCash.ToArray();
        }

        /// <summary>
        /// Reads without advancing, so repeated calls return the same value until ItemCollected
        /// uses it; any tier other than LOW reads the high array.
        /// </summary>
        public long GetNextItemValue(Stage2.Data.TramHeistData.ValueTier tier)
        {
            if (tier == Stage2.Data.TramHeistData.ValueTier.LOW)
                return _LowTierValues[_LowTierIndex];

            // Default to high value
            return _HighTierValues[_HighTierIndex];
        }

        public void ItemCollected(Stage2.Data.TramHeistData.ValueTier tier)
        {
            // Update value
            if (tier == Stage2.Data.TramHeistData.ValueTier.LOW)
            {
                // Post-increment adds the current value and then moves on, e.g. index 0 with
                // values {50, 75} adds 50 and leaves index 1 for the next LOW item.
                CurrentWin += _LowTierValues[_LowTierIndex++];
            }
            else
            {
                CurrentWin += _HighTierValues[_HighTierIndex++];
            }
        }
    }
}
