namespace Kraken.Core.GameModel.Wins
{
    /// <summary>
    /// Overridable object to be added to win list which has it's value artificially set for wins that don't fit defaults
    /// </summary>
    public class CustomWin : BaseWin
    {
        /// <summary>
        /// Only stored here; Describe does not include it.
        /// </summary>
        public string CustomWinMessage;
    }
}
