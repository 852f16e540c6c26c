namespace Core.Common.Objects
{
    /// <summary>
    /// Defines global constants
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Defines whether the game is a public build or debug
        /// </summary>
        public const bool PUBLIC_BUILD = true;

        /// <summary>
        /// Defined whether the debug flags are set in the common slot engine
        /// </summary>
        public const bool DEBUG_ENABLED = false;
    }
}
