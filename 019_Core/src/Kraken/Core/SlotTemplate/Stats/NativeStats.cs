/*
 * Holds one game result's statistics: stake, total win, the landed symbol window and the reel
 * wins. It also holds a pre-gamble and a post-gamble win, which both start as the total win and
 * are overwritten by GambleEntered and GambleExitted. The array getters return copies of the outer
 * arrays.
 */
using Kraken.Core.Platform;
using System.Linq;
using Kraken.Core.Events;
using Kraken.Core.GameModel.Wins;
using Kraken.Core.SlotTemplate.Events;
using static Kraken.Core.SlotTemplate.Events.DefinedTemplateEvents;

namespace Kraken.Core.SlotTemplate.Stats
{
    public class NativeStats : ISlotGameStats
    {
        private readonly Currency _Stake;
        private readonly Currency _TotalWin;
        private Currency _PreGambleWin;
        private Currency _PostGambleWin;
        private readonly char[][] _LandWindow;
        private readonly BaseWin[] _ReelWins;

        public Currency Stake { get { return _Stake; } }
        public Currency TotalWin { get { return _TotalWin; } }
        public Currency PreGambleWin { get { return _PreGambleWin; } }
        public Currency PostGambleWin { get { return _PostGambleWin; } }
        /// <summary>
        /// ToArray copies only the outer array, so the inner symbol rows are shared with the stored
        /// window.
        /// </summary>
        public char[][] LandWindow { get { return _LandWindow.ToArray(); } }
        public BaseWin[] ReelWins { get { return _ReelWins.ToArray(); } }

        public NativeStats(Currency stake, Currency totalWin, char[][] landWindow, BaseWin[] baseWins)
        {
            _Stake = stake;
            _TotalWin = totalWin;
            // Both gamble values default to the total win, so a result with no gamble reports the
            // same value in all three.
            _PreGambleWin = _TotalWin;
            _PostGambleWin = _TotalWin;
            _LandWindow = landWindow;
            _ReelWins = baseWins;
        }

        public void GambleEntered(Currency preGambleWin)
        {
            _PreGambleWin = preGambleWin;
        }

        public void GambleExitted(Currency postGambleWin)
        {
            _PostGambleWin = postGambleWin;
        }
    }
}
