namespace HeistReaders.Heists
{
    /// <summary>
    /// Reads the server string of HF03, the bank: a plunger to blow the vault, then swipes to fill the bag.
    /// </summary>
    /// <remarks>
    /// Format (see <see cref="HeistXml"/>): <c>PlungerTaps</c>, <c>SwipesRequired</c> and <c>TwoStarThreshold</c>.
    /// Example:
    /// <code>&lt;Heist&gt;&lt;PlungerTaps&gt;30&lt;/PlungerTaps&gt;&lt;SwipesRequired&gt;90&lt;/SwipesRequired&gt;&lt;TwoStarThreshold&gt;0.6&lt;/TwoStarThreshold&gt;&lt;/Heist&gt;</code>
    /// The max win is split evenly over the swipes.
    /// </remarks>
    public class Hf03BankParser
    {
        private HeistXml _Xml;

        /// <summary>
        /// Gets the plunger taps that blow the vault.
        /// </summary>
        public int PlungerTaps { get; private set; }

        /// <summary>
        /// Gets the swipes that fill the bag.
        /// </summary>
        public int SwipesRequired { get; private set; }

        public void Read(string serverString, long maxWin)
        {
            _Xml = new HeistXml(serverString, maxWin, nameof(Hf03BankParser));

            PlungerTaps = _Xml.Int("PlungerTaps");
            SwipesRequired = _Xml.Int("SwipesRequired");
        }

        /// <summary>
        /// Gets the cash for one swipe: all swipes together pay the max win.
        /// </summary>
        /// <param name="totalSwipes">Swipes in the stage.</param>
        /// <param name="currentSwipe">Swipes made before this one.</param>
        public long GetSwipeValue(int totalSwipes, int currentSwipe)
        {
            return HeistXml.Share(_Xml.MaxWin, totalSwipes, currentSwipe);
        }

        public long StarsWon(long currentWin)
        {
            return _Xml.StarsWon(currentWin, _Xml.MaxWin);
        }
    }
}
