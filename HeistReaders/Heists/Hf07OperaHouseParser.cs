namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF07, the opera house: doors to smash, then a safe, drawers and a desk
    /// (cabinet) to break open and tap empty.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>Timer</c> (seconds), <c>DoorHits</c>, <c>SafeHits</c>,
    /// <c>SafeCashHits</c>, <c>DrawerHits</c>, <c>DrawerCashHits</c>, <c>CabinetHits</c>, <c>CabinetCashHits</c>
    /// (the *Hits break a thing open, the *CashHits are the coin taps inside it) and <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;Timer&gt;40&lt;/Timer&gt;&lt;DoorHits&gt;40&lt;/DoorHits&gt;&lt;SafeHits&gt;30&lt;/SafeHits&gt;&lt;SafeCashHits&gt;40&lt;/SafeCashHits&gt;&lt;DrawerHits&gt;20&lt;/DrawerHits&gt;&lt;DrawerCashHits&gt;35&lt;/DrawerCashHits&gt;&lt;CabinetHits&gt;15&lt;/CabinetHits&gt;&lt;CabinetCashHits&gt;25&lt;/CabinetCashHits&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The max win is split evenly over the coin taps.
    /// </remarks>
    public class Hf07OperaHouseParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the heist time in seconds.
        /// </summary>
        public double Timer { get; private set; }

        public int DoorHits { get; private set; }

        public int SafeHits { get; private set; }

        public int SafeCashHits { get; private set; }

        public int DrawerHits { get; private set; }

        public int DrawerCashHits { get; private set; }

        public int CabinetHits { get; private set; }

        public int CabinetCashHits { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf07OperaHouseParser));

            Timer = _Xml.Double("Timer");
            DoorHits = _Xml.Int("DoorHits");
            SafeHits = _Xml.Int("SafeHits");
            SafeCashHits = _Xml.Int("SafeCashHits");
            DrawerHits = _Xml.Int("DrawerHits");
            DrawerCashHits = _Xml.Int("DrawerCashHits");
            CabinetHits = _Xml.Int("CabinetHits");
            CabinetCashHits = _Xml.Int("CabinetCashHits");
        }

        /// <summary>
        /// Gets the cash for one coin tap: all coin taps together pay the max win.
        /// </summary>
        /// <param name="totalTaps">Coin taps in the safe, drawers and desk.</param>
        /// <param name="tapIndex">Coin taps made before this one.</param>
        public long GetTapValue(int totalTaps, int tapIndex)
        {
            return HeistXml.Share(_Xml.MaxWin, totalTaps, tapIndex);
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, _Xml.MaxWin);
        }
    }
}
