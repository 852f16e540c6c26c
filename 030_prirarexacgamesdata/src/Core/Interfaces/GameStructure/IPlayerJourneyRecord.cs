namespace Core.Interfaces.GameStructure
{
    using Data.PlayerJourney;

    /// <summary>
    /// Interface for a game journey records.
    /// </summary>
    public interface IPlayerJourneyRecord
    {
        /// <summary>
        /// Load the datafile that holds the player data.
        /// </summary>
        void Load();

        /// <summary>
        /// Checks with the player has finished going through a tutorial.
        /// </summary>
        /// <param name="step">The tutorial to check.</param>
        bool IsComplete(PlayerJourneyStep step);

        /// <summary>
        /// Used to mark a tutorial as complete.
        /// </summary>
        /// <param name="step">The tutorial to mark.</param>
        void Complete(PlayerJourneyStep step);
    }
}
