namespace Core.Data.Slots
{
    /// <summary>
    /// The state that the slot is currently in
    /// </summary>
    public enum SlotState
    {
        /// <summary>
        /// State where the game is not yet open
        /// </summary>
        CLOSED,

        /// <summary>
        /// State where the connection with the server failed
        /// </summary>
        ERROR,

        /// <summary>
        /// State where the game is connecting and getting data from the server
        /// </summary>
        CONNECTING,

        /// <summary>
        /// State where the game is loading the assets
        /// </summary>
        LOADING,

        /// <summary>
        /// State where the game is ready to play
        /// </summary>
        READY,

        /// <summary>
        /// State where the slot is spinning
        /// </summary>
        SPINNING,

        /// <summary>
        /// State where the slot is in the win presentation
        /// </summary>
        WINS,

        /// <summary>
        /// State where the game is ready to spin the reels
        /// </summary>
        PRE_READY,

        /// <summary>
        /// State where free spins has been triggered
        /// </summary>
        FREE_SPINS_START,

        /// <summary>
        /// State where the Free Spin Reels are Spinning
        /// </summary>
        FREE_SPINS_SPINNING,

        /// <summary>
        /// State where a bonus game has been triggered
        /// </summary>
        BONUS_GAME,

        /// <summary>
        /// State where a super game has been triggered
        /// </summary>
        SUPER_GAME,

        /// <summary>
        /// State where a CA game has been triggered
        /// </summary>
        DECIDE_GAMBLE
    }
}
