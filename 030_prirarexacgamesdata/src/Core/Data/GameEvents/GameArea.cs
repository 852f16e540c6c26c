namespace Core.Data.GameEvents
{
    /// <summary>
    /// Defines possible client areas in our game
    /// </summary>    
    public enum GameArea
    {
        /// <summary>
        /// Represents the world map layer in the client.
        /// </summary>
        WORLD_MAP,

        /// <summary>
        /// Represents the town layer in the client.
        /// </summary>
        TOWN,

        /// <summary>
        /// Represents the heist layer in the client.
        /// </summary>
        HEIST,

        /// <summary>
        /// Represents the slot layer in the client.
        /// </summary>
        SLOT,
    }
}
