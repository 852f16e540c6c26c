using System;
using System.Collections.Generic;
using System.Linq;

namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF12, the casino: cash from the desk, a safe dial to crack, cash from the safe,
    /// then a van chase where every cop ram costs cash.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>DeskTaps</c>, <c>DeskCash</c> (cash per desk tap, one value per
    /// tap), <c>SafeSteps</c> (dial stops), <c>SafeTolerances</c> (radians, one per stop), <c>SafeTaps</c>,
    /// <c>SafeCash</c> (cash per safe tap, one value per tap), <c>CopRamAttempts</c>, <c>CopRamDurations</c>
    /// (seconds, one per ram), <c>AccelerateAmounts</c> (one per ram), <c>RamSuccessThreshold</c> (0..1 of the
    /// van's way, at or below which the cop rams it), <c>RamInterval</c> (seconds between rams) and
    /// <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;DeskTaps&gt;3&lt;/DeskTaps&gt;&lt;DeskCash&gt;100,100,100&lt;/DeskCash&gt;&lt;SafeSteps&gt;3&lt;/SafeSteps&gt;&lt;SafeTolerances&gt;0.4,0.3,0.2&lt;/SafeTolerances&gt;&lt;SafeTaps&gt;2&lt;/SafeTaps&gt;&lt;SafeCash&gt;350,350&lt;/SafeCash&gt;&lt;CopRamAttempts&gt;3&lt;/CopRamAttempts&gt;&lt;CopRamDurations&gt;1.5,1.2,1&lt;/CopRamDurations&gt;&lt;AccelerateAmounts&gt;0.2,0.2,0.25&lt;/AccelerateAmounts&gt;&lt;RamSuccessThreshold&gt;0.3&lt;/RamSuccessThreshold&gt;&lt;RamInterval&gt;2&lt;/RamInterval&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The full win is what the desk and the safe pay together.
    /// </remarks>
    public class Hf12CasinoParser
    {
        private HeistXml _Xml;

        public int DeskTaps { get; private set; }

        /// <summary>
        /// Gets the cash of each desk tap, in order.
        /// </summary>
        public IReadOnlyList<long> DeskCash { get; private set; }

        /// <summary>
        /// Gets the stops on the safe dial.
        /// </summary>
        public int SafeSteps { get; private set; }

        /// <summary>
        /// Gets the tolerance in radians of each dial stop.
        /// </summary>
        public IReadOnlyList<double> SafeTolerances { get; private set; }

        public int SafeTaps { get; private set; }

        /// <summary>
        /// Gets the cash of each safe tap, in order.
        /// </summary>
        public IReadOnlyList<long> SafeCash { get; private set; }

        public int CopRamAttempts { get; private set; }

        /// <summary>
        /// Gets the seconds of each cop ram.
        /// </summary>
        public IReadOnlyList<double> CopRamDurations { get; private set; }

        /// <summary>
        /// Gets how far the van accelerates during each ram.
        /// </summary>
        public IReadOnlyList<float> AccelerateAmounts { get; private set; }

        /// <summary>
        /// Gets the part of the van's way at or below which the cop's ram hits.
        /// </summary>
        public float RamSuccessThreshold { get; private set; }

        /// <summary>
        /// Gets the seconds between rams.
        /// </summary>
        public float RamInterval { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf12CasinoParser));

            DeskTaps = _Xml.Int("DeskTaps");
            DeskCash = _Xml.Longs("DeskCash");
            SafeSteps = _Xml.Int("SafeSteps");
            SafeTolerances = _Xml.Doubles("SafeTolerances");
            SafeTaps = _Xml.Int("SafeTaps");
            SafeCash = _Xml.Longs("SafeCash");
            CopRamAttempts = _Xml.Int("CopRamAttempts");
            CopRamDurations = _Xml.Doubles("CopRamDurations");
            AccelerateAmounts = _Xml.Floats("AccelerateAmounts");
            RamSuccessThreshold = _Xml.Float("RamSuccessThreshold");
            RamInterval = _Xml.Float("RamInterval");

            _Xml.CheckLength("DeskCash", DeskCash, "DeskTaps", DeskTaps);
            _Xml.CheckLength("SafeTolerances", SafeTolerances, "SafeSteps", SafeSteps);
            _Xml.CheckLength("SafeCash", SafeCash, "SafeTaps", SafeTaps);
            _Xml.CheckLength("CopRamDurations", CopRamDurations, "CopRamAttempts", CopRamAttempts);
            _Xml.CheckLength("AccelerateAmounts", AccelerateAmounts, "CopRamAttempts", CopRamAttempts);
        }

        /// <summary>
        /// Gets the next dial stop: a quarter to three quarters of a turn on from the current rotation, in the
        /// given direction (clockwise turns the rotation up), within 0 to 2*PI.
        /// </summary>
        /// <param name="currentRotation">The dial's rotation in radians.</param>
        /// <param name="clockwise">Whether the dial is to be turned clockwise.</param>
        /// <param name="random">The random source.</param>
        public double GetNextSafeRotation(double currentRotation, bool clockwise, Random random)
        {
            double turn = Math.PI * (0.5 + random.NextDouble());
            double next = (currentRotation + (clockwise ? turn : -turn)) % (2 * Math.PI);
            return next < 0 ? next + 2 * Math.PI : next;
        }

        /// <summary>
        /// Gets the cash each cop ram takes: the current win is split into one part more than there are rams,
        /// and each ram takes one part, so a van rammed every time keeps one part.
        /// </summary>
        /// <param name="currentWin">Cash held when the chase begins.</param>
        /// <param name="rams">Rams the cop attempts.</param>
        public static IEnumerable<long> GetRamCashLosses(long currentWin, int rams)
        {
            return Enumerable.Range(0, Math.Max(rams, 0)).Select(i => HeistXml.Share(currentWin, rams + 1, i));
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, DeskCash.Sum() + SafeCash.Sum());
        }
    }
}
