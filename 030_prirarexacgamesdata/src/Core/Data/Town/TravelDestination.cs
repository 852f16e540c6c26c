namespace Core.Data.Town
{
    /// <summary>
    /// Defines the various routes that players can travel along.
    /// </summary>
    public enum TravelDestination
    {
        /// <summary>
        /// Travel that leaves town for the slot.
        /// </summary>
        SLOT,

        /// <summary>
        /// Travel that leaves for for a heist scenario.
        /// </summary>
        HEIST,

        /// <summary>
        /// Travel that leaves for the world map
        /// </summary>
        WORLD,

        /// <summary>
        /// Travel that deals with showing a destination
        /// </summary>
        TOWN
    }
}
