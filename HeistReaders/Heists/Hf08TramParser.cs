using System.Collections.Generic;
using System.Linq;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF08, the tram: wheels to break, then swag items to collect inside.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Timer</c> (whole seconds), <c>HitsRequired</c> (hits per wheel),
    /// <c>LowTierSwagItems</c>, <c>HighTierSwagItems</c>, <c>LowCash</c> and <c>HighCash</c> (the cash of each
    /// item of that tier, one value per item) and <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Timer&gt;25&lt;/Timer&gt;&lt;HitsRequired&gt;40&lt;/HitsRequired&gt;&lt;LowTierSwagItems&gt;3&lt;/LowTierSwagItems&gt;&lt;HighTierSwagItems&gt;2&lt;/HighTierSwagItems&gt;&lt;LowCash&gt;100,100,100&lt;/LowCash&gt;&lt;HighCash&gt;350,350&lt;/HighCash&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The full win is what all the items pay together.
    /// </remarks>
    public class Hf08TramParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the heist time in seconds.
        /// </summary>
        public int Timer { get; private set; }

        /// <summary>
        /// Gets the hits to break a wheel.
        /// </summary>
        public int HitsRequired { get; private set; }

        public int LowTierSwagItems { get; private set; }

        public int HighTierSwagItems { get; private set; }

        /// <summary>
        /// Gets the cash of each low tier item, in collecting order.
        /// </summary>
        public IReadOnlyList<long> LowCash { get; private set; }

        /// <summary>
        /// Gets the cash of each high tier item, in collecting order.
        /// </summary>
        public IReadOnlyList<long> HighCash { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf08TramParser));

            Timer = _Xml.Int("Timer");
            HitsRequired = _Xml.Int("HitsRequired");
            LowTierSwagItems = _Xml.Int("LowTierSwagItems");
            HighTierSwagItems = _Xml.Int("HighTierSwagItems");
            LowCash = _Xml.Longs("LowCash");
            HighCash = _Xml.Longs("HighCash");

            _Xml.CheckLength("LowCash", LowCash, "LowTierSwagItems", LowTierSwagItems);
            _Xml.CheckLength("HighCash", HighCash, "HighTierSwagItems", HighTierSwagItems);
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, LowCash.Sum() + HighCash.Sum());
        }
    }
}
