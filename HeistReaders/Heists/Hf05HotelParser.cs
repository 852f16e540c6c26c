using System.Collections.Generic;
using System.Linq;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF05, the hotel: rounds of lockers to show and repeat.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Attempts</c> (rounds played), <c>LockersToHighlight</c> (one
    /// <c>Stage</c> per sequence, locker IDs in showing order; at least <c>Attempts</c> of them, none empty) and
    /// <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Attempts&gt;3&lt;/Attempts&gt;&lt;LockersToHighlight&gt;&lt;Stage&gt;2,1,5,0&lt;/Stage&gt;&lt;Stage&gt;4,3,1,5,2&lt;/Stage&gt;&lt;Stage&gt;0,5,2,4,1,3&lt;/Stage&gt;&lt;/LockersToHighlight&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// Each successful round pays <see cref="CashPerSuccess"/>, an equal part of the max win per attempt.
    /// </remarks>
    public class Hf05HotelParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the locker IDs to highlight, one list per sequence.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<int>> LockersToHighlight { get; private set; }

        /// <summary>
        /// Gets the rounds the player gets.
        /// </summary>
        public int Attempts { get; private set; }

        /// <summary>
        /// Gets the cash paid for each sequence repeated correctly.
        /// </summary>
        public long CashPerSuccess { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf05HotelParser));

            Attempts = _Xml.Count("Attempts", 1);
            int[][] lockers = _Xml.Stages("LockersToHighlight");
            if (lockers.Length < Attempts)
                throw _Xml.Error($"<LockersToHighlight> has {lockers.Length} stages, fewer than the {Attempts} attempts");
            if (lockers.Any(l => l.Length == 0))
                throw _Xml.Error("<LockersToHighlight> has an empty stage");

            LockersToHighlight = lockers;
            CashPerSuccess = maxWin / Attempts;
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, CashPerSuccess * Attempts);
        }
    }
}
