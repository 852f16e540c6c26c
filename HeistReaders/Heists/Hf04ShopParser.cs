using System.Collections.Generic;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF04, the shop: till doors to smash and coin piles to tap up.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Timer</c> (seconds), <c>TillHits</c> (hits per till door),
    /// <c>CashHits</c> (taps per coin pile) and <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Timer&gt;25&lt;/Timer&gt;&lt;TillHits&gt;30,30&lt;/TillHits&gt;&lt;CashHits&gt;50,50&lt;/CashHits&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The max win is split evenly over the coin taps.
    /// </remarks>
    public class Hf04ShopParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the heist time in seconds.
        /// </summary>
        public double Timer { get; private set; }

        /// <summary>
        /// Gets the hits to break each till door.
        /// </summary>
        public IReadOnlyList<int> TillHits { get; private set; }

        /// <summary>
        /// Gets the taps to collect each coin pile.
        /// </summary>
        public IReadOnlyList<int> CashHits { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf04ShopParser));

            Timer = _Xml.Double("Timer");
            TillHits = _Xml.Ints("TillHits");
            CashHits = _Xml.Ints("CashHits");
        }

        /// <summary>
        /// Gets the cash for one coin tap: all taps together pay the max win.
        /// </summary>
        /// <param name="totalTaps">Taps on all coin piles.</param>
        /// <param name="tapIndex">Taps made before this one.</param>
        public long GetCashForTap(int totalTaps, int tapIndex)
        {
            return HeistXml.Share(_Xml.MaxWin, totalTaps, tapIndex);
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, _Xml.MaxWin);
        }
    }
}
