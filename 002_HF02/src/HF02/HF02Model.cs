/*
 * Holds the jeweller heist's tunable settings and the player's running win. ParseData must run
 * first: it builds a parser from the server string, then overwrites the four glass hit counts and
 * the timer with the values the parser reads, so the editable defaults only stand when the server
 * supplies fewer taps. SetTotalCollectables is then given the jewel total. Each ItemCollected call
 * asks the parser for the next jewel's value, adds it to CurrentWin capped at MaxWin, and advances
 * the collected count. GetStarsWon also reads the parser, so it too needs ParseData first.
 */
#region Using Directives


using Core.Common.Attributes.Heist;
using Core.Interfaces.Heist;

using HeistReaders.Heists;

#endregion

namespace HF02
{
    public class HF02Model : IHeistModel
    {
        #region Private Members

        /// <summary>
        /// Created anew by each ParseData call and null until then, so any method that reads it
        /// needs ParseData to have run.
        /// </summary>
        private Hf02JewellersParser _Model;
        /// <summary>
        /// Number of jewels collected so far; it is passed to the parser before being incremented,
        /// so the first collection is priced with 0.
        /// </summary>
        private int _Collected;
        /// <summary>
        /// Set by SetTotalCollectables; the scenario passes the sum of all jewel contents in the
        /// main scene.
        /// </summary>
        private int _TotalToCollect;

        #endregion

        #region Tutorials

        #region Description

        [HeistTutorial]
        public bool TutorialActive { get; set; } = true;

        [EditableAttribute(
            Value = "3",
            Max = "7",
            Min = "1",
            Description = "Jewels to collect in Tutorial")]
        public int TutorialCollects { get; set; } = 3;

        /// <summary>
        /// Used as an index into the scene's compartments, so it must stay below the compartment
        /// count; the editor limits it to 0 to 3.
        /// </summary>
        [EditableAttribute(
            Value = "0",
            Max = "3",
            Min = "0",
            Description = "Which cabinet to use in tutorial (0-3)")]
        public int TutorialCabinetIndex { get; set; }

        [EditableAttribute(
            Value = "5",
            Min = "1",
            Max = "100",
            Description = "Hits to break Glass in Tutorial")]
        public int TutorialHitGlass { get; set; } = 5;

        #endregion

        #region Methods

        #endregion

        #endregion

        #region Editable

        /// <summary>
        /// Default only: ParseData replaces it with the first server tap count when there is one.
        /// </summary>
        [EditableAttribute(
            Value = "15",
            Min = "1",
            Max = "100",
            Description = "Hits to break Glass 1")]
        public int HitsToBreakGlass1 { get; set; } = 15;

        [EditableAttribute(
            Value = "15",
            Min = "1",
            Max = "100",
            Description = "Hits to break Glass 2")]
        public int HitsToBreakGlass2 { get; set; } = 15;

        [EditableAttribute(
            Value = "15",
            Min = "1",
            Max = "100",
            Description = "Hits to break Glass 3")]
        public int HitsToBreakGlass3 { get; set; } = 15;

        [EditableAttribute(
            Value = "15",
            Min = "1",
            Max = "100",
            Description = "Hits to break Glass 4")]
        public int HitsToBreakGlass4 { get; set; } = 15;

        /// <summary>
        /// ParseData replaces this with the parser's time.
        /// </summary>
        [EditableAttribute(
            Value = "25",
            Min = "1",
            Max = "120",
            Description = "Timer (Seconds)")]
        public float TimerSeconds { get; set; } = 25;

        [EditableAttribute(
            Value = "80",
            Min = "1",
            Max = "500",
            Description = "Minimum jewel hitbox width (Pixels)")]
        public float MinHitBoxWidth { get; set; } = 80;

        [EditableAttribute(
            Value = "80",
            Min = "1",
            Max = "500",
            Description = "Minimum jewel hitbox height (Pixels)")]
        public float MinHitBoxHeight { get; set; } = 80;

        #endregion

        #region Properties

        public long CurrentWin { get; private set; }

        public long MaxWin { get; private set; }

        /// <summary>
        /// Cast to double so the ratio keeps its fraction: CurrentWin 250 of MaxWin 1000 gives 0.25
        /// rather than integer 0.
        /// </summary>
        public double PercentageWon => CurrentWin / (double)MaxWin;

        public int TutorialCabinet { get; set; }

        #endregion

        /// <summary>
        /// Gets the stars given for a current win
        /// </summary>
        /// <returns>The stars won</returns>
        public long GetStarsWon() => _Model.StarsWon(CurrentWin);

        /// <summary>
        /// Parses the specified data.
        /// </summary>
        /// <param name="serverString">The data.</param>
        public void ParseData(string serverString, long maxWin)
        {
            MaxWin = maxWin;
            _Model = new Hf02JewellersParser();
            _Model.Read(serverString, maxWin);
            // Only the first four taps are stored in properties; further entries stay reachable
            // through GetHitsToBreakGlass. If the server sends two taps, glasses 3 and 4 keep
            // their previous values.
            for (int i = 0; i < _Model.Taps.Count; i++)
            {
                int cabinet = _Model.Taps[i];
                if (i == 0)
                    HitsToBreakGlass1 = cabinet;
                else if (i == 1)
                    HitsToBreakGlass2 = cabinet;
                else if (i == 2)
                    HitsToBreakGlass3 = cabinet;
                else if (i == 3)
                    HitsToBreakGlass4 = cabinet;
            }
            TimerSeconds = _Model.Time;
        }

        /// <summary>
        /// Indexes 0 to 3 map to the four stored glass counts; any other index falls through to the
        /// parser's tap list.
        /// </summary>
        public int GetHitsToBreakGlass(int cabinetIndex)
        {
            if (cabinetIndex == 0) return HitsToBreakGlass1;
            else if (cabinetIndex == 1) return HitsToBreakGlass2;
            else if (cabinetIndex == 2) return HitsToBreakGlass3;
            else if (cabinetIndex == 3) return HitsToBreakGlass4;
            return _Model.Taps[cabinetIndex];
        }

        public long ItemCollected()
        {
            // The parser prices this jewel from the total and the count collected before it.
            var win = _Model.GetCollectableValue(_TotalToCollect, _Collected);

            CurrentWin += win;

            // Caps the running win: with MaxWin 1000, CurrentWin 950 and win 100, CurrentWin
            // becomes 1000 while 100 is still returned.
            if (CurrentWin > MaxWin)
            {
                CurrentWin = MaxWin;
            }

            _Collected++;
            return win;
        }

        public void SetTotalCollectables(int collectables)
        {
            _TotalToCollect = collectables;
        }
    }
}
