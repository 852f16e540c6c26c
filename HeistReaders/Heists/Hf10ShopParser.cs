using System.Collections.Generic;
using System.Linq;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF10, the clothes shop: take the clothes while the shopkeeper looks away.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>CashPerClothes</c> (the cash of each item, one value per item,
    /// in collecting order), <c>Duration</c> (seconds), <c>AlertTime</c>, <c>DistractedTime</c>, <c>PeekTime</c>
    /// (each "min,max" seconds of the shopkeeper's moods) and <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;CashPerClothes&gt;200,200,300,300&lt;/CashPerClothes&gt;&lt;Duration&gt;30&lt;/Duration&gt;&lt;AlertTime&gt;1,4&lt;/AlertTime&gt;&lt;DistractedTime&gt;1,3&lt;/DistractedTime&gt;&lt;PeekTime&gt;1,2&lt;/PeekTime&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The full win is what all the clothes pay together.
    /// </remarks>
    public class Hf10ShopParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the cash of each item of clothing, in collecting order.
        /// </summary>
        public IReadOnlyList<long> CashPerClothes { get; private set; }

        /// <summary>
        /// Gets the heist time in seconds.
        /// </summary>
        public float Duration { get; private set; }

        /// <summary>
        /// Gets the min and max seconds the shopkeeper stays alert.
        /// </summary>
        public IReadOnlyList<float> AlertTime { get; private set; }

        /// <summary>
        /// Gets the min and max seconds the shopkeeper stays distracted.
        /// </summary>
        public IReadOnlyList<float> DistractedTime { get; private set; }

        /// <summary>
        /// Gets the min and max seconds the shopkeeper peeks.
        /// </summary>
        public IReadOnlyList<float> PeekTime { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf10ShopParser));

            CashPerClothes = _Xml.Longs("CashPerClothes");
            Duration = _Xml.Float("Duration");
            AlertTime = Range("AlertTime");
            DistractedTime = Range("DistractedTime");
            PeekTime = Range("PeekTime");
        }

        private float[] Range(string name)
        {
            float[] range = _Xml.Floats(name);
            if (range.Length != 2)
                throw _Xml.Error($"<{name}> has {range.Length} values, expected min,max");
            return range;
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, CashPerClothes.Sum());
        }
    }
}
