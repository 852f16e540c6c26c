namespace Core.Data.Slots
{
    using System;

    /// <summary>
    /// The player actions that can be performed on the slot
    /// </summary>
    /// <remarks>
    /// Had to add a flag manually so we could use these as a bit mask
    /// </remarks>
    [Flags]
    public enum ActionType
    {
        /// <summary>
        /// Represents all actions
        /// </summary>
        ALL = 0,

        /// <summary>
        /// Represents a player actions to change autoplay
        /// </summary>
        AUTOPLAY = 1 << 0,

        /// <summary>
        /// Represents a player actions to change bet
        /// </summary>
        CHANGE_BET = 1 << 1,

        /// <summary>
        /// Represents a player performing a loading action e.g. buy trigger
        /// </summary>
        LOADING = 1 << 2
    }
}
