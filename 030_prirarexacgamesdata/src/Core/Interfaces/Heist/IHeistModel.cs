namespace Core.Interfaces.Heist
{
    /// <summary>
    /// Defines the interface for the game model which is made available to the scenario
    /// </summary>
    public interface IHeistModel
    {
        /// <summary>
        /// Parses the incoming server string and allows the scenario to parse the data
        /// </summary>
        /// <param name="serverString">The server's JSON String representation</param>
        /// <param name="maxWin">The maximum win the spin contained</param>
        void ParseData(string serverString, long maxWin);

        /// <summary>
        /// Get the current win
        /// </summary>
        long CurrentWin { get; }

        /// <summary>
        /// Get the maximum win possible by the spin
        /// </summary>
        long MaxWin { get; }

        /// <summary>
        /// Gets the percentage of total win the user has acquired (0.5 == 50%, 1 == 100%)
        /// </summary>
        double PercentageWon { get; }

        /// <summary>
        /// Gets the total number of stars that this data has resulted in
        /// </summary>
        /// <returns>The total number of stars won</returns>
        long GetStarsWon();
    }
}
