namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF09, the town hall: hook the statue from the helicopter, pull free, drop it
    /// on the plinth. The player starts with the max win and loses cash on every miss.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>HookAttempts</c> (tries in stage 1 and again in stage 3),
    /// <c>EscapeTime</c> (seconds of stage 2), <c>PullStrength</c> (presses in stage 2) and
    /// <c>TwoStarThreshold</c>. Example:
    /// <code>&lt;Heist&gt;&lt;HookAttempts&gt;3&lt;/HookAttempts&gt;&lt;EscapeTime&gt;10&lt;/EscapeTime&gt;&lt;PullStrength&gt;60&lt;/PullStrength&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// Every miss costs 1/(HookAttempts+1) of the cash still held, so some cash is left even after missing every try.
    /// </remarks>
    public class Hf09RathausParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the tries to hook (stage 1) and to drop (stage 3) the statue.
        /// </summary>
        public int HookAttempts { get; private set; }

        /// <summary>
        /// Gets the seconds to pull the statue free.
        /// </summary>
        public double EscapeTime { get; private set; }

        /// <summary>
        /// Gets the presses needed to pull the statue free.
        /// </summary>
        public int PullStrength { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf09RathausParser));

            HookAttempts = _Xml.Count("HookAttempts", 1);
            EscapeTime = _Xml.Double("EscapeTime");
            PullStrength = _Xml.Int("PullStrength");
        }

        /// <summary>
        /// Gets the cash lost when the hook misses and hits the statue.
        /// </summary>
        /// <param name="currentWin">Cash held now.</param>
        public long CashLossPerHookHit(long currentWin)
        {
            return LossPerMiss(currentWin);
        }

        /// <summary>
        /// Gets the cash lost when the statue misses the plinth.
        /// </summary>
        /// <param name="currentWin">Cash held now.</param>
        public long CashLossPerDrop(long currentWin)
        {
            return LossPerMiss(currentWin);
        }

        private long LossPerMiss(long currentWin)
        {
            return currentWin <= 0 ? 0 : currentWin / (HookAttempts + 1);
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, _Xml.MaxWin);
        }
    }
}
