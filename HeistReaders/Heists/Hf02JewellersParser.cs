using System.Collections.Generic;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF02, the jewellers: glass cabinets to smash and jewels to collect.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Taps</c> (hits to break each cabinet's glass), <c>Time</c>
    /// (seconds) and <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Taps&gt;15,18,12,20&lt;/Taps&gt;&lt;Time&gt;25&lt;/Time&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The max win is split evenly over the jewels collected.
    /// </remarks>
    public class Hf02JewellersParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the hits needed to break each cabinet.
        /// </summary>
        public IReadOnlyList<int> Taps { get; private set; }

        /// <summary>
        /// Gets the heist time in seconds.
        /// </summary>
        public float Time { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf02JewellersParser));

            Taps = _Xml.Ints("Taps");
            Time = _Xml.Float("Time");
        }

        /// <summary>
        /// Gets the cash for one collected jewel: the jewels together pay the max win.
        /// </summary>
        /// <param name="totalToCollect">Jewels there are to collect.</param>
        /// <param name="collectedIndex">Jewels collected before this one.</param>
        public long GetCollectableValue(int totalToCollect, int collectedIndex)
        {
            return HeistXml.Share(_Xml.MaxWin, totalToCollect, collectedIndex);
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, _Xml.MaxWin);
        }
    }
}
