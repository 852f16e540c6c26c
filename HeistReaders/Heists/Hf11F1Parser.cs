using System.Collections.Generic;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF11, the F1 car: take the wheels off, then tap through the gears. The cash
    /// meter runs down once the stage 1 time is out, and the heist pays what is left on it.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Stage1Timer</c> (seconds), <c>Stage1ExtraTimer</c> (seconds over
    /// which the cash runs down), <c>AcceleratorTaps</c> (taps per gear) and <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Stage1Timer&gt;30&lt;/Stage1Timer&gt;&lt;Stage1ExtraTimer&gt;30&lt;/Stage1ExtraTimer&gt;&lt;AcceleratorTaps&gt;20,25,30,40&lt;/AcceleratorTaps&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// </remarks>
    public class Hf11F1Parser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the stage 1 time in seconds.
        /// </summary>
        public double Stage1Timer { get; private set; }

        /// <summary>
        /// Gets the seconds over which the cash runs down after the stage 1 time.
        /// </summary>
        public double Stage1ExtraTimer { get; private set; }

        /// <summary>
        /// Gets the taps for each gear.
        /// </summary>
        public IReadOnlyList<int> AcceleratorTaps { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf11F1Parser));

            Stage1Timer = _Xml.Double("Stage1Timer");
            Stage1ExtraTimer = _Xml.Double("Stage1ExtraTimer");
            AcceleratorTaps = _Xml.Ints("AcceleratorTaps");
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, _Xml.MaxWin);
        }
    }
}
