using System.Collections.Generic;
using System.Linq;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF01, the post office: rounds of parcels to show and repeat.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Attempts</c> (rounds played), <c>ParcelsToHighlight</c> (one
    /// <c>Stage</c> per sequence, parcel IDs in showing order; at least <c>Attempts</c> of them, none empty) and
    /// <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Attempts&gt;3&lt;/Attempts&gt;&lt;ParcelsToHighlight&gt;&lt;Stage&gt;1,4,2,7&lt;/Stage&gt;&lt;Stage&gt;3,0,5,2,6&lt;/Stage&gt;&lt;Stage&gt;7,1,3,0,4,5&lt;/Stage&gt;&lt;/ParcelsToHighlight&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// Each successful round pays <see cref="WinPerSuccess"/>, an equal part of the max win per attempt.
    /// </remarks>
    public class Hf01PostOfficeParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the rounds the player gets.
        /// </summary>
        public int Attempts { get; private set; }

        /// <summary>
        /// Gets the number of parcel sequences sent.
        /// </summary>
        public int? Stages { get; private set; }

        /// <summary>
        /// Gets the parcel IDs to highlight, one list per sequence.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<int>> ParcelsToHighlight { get; private set; }

        /// <summary>
        /// Gets the cash paid for each sequence repeated correctly.
        /// </summary>
        public long WinPerSuccess { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf01PostOfficeParser));

            Attempts = _Xml.Count("Attempts", 1);
            int[][] parcels = _Xml.Stages("ParcelsToHighlight");
            if (parcels.Length < Attempts)
                throw _Xml.Error($"<ParcelsToHighlight> has {parcels.Length} stages, fewer than the {Attempts} attempts");
            if (parcels.Any(p => p.Length == 0))
                throw _Xml.Error("<ParcelsToHighlight> has an empty stage");

            ParcelsToHighlight = parcels;
            Stages = parcels.Length;
            WinPerSuccess = maxWin / Attempts;
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, WinPerSuccess * Attempts);
        }
    }
}
