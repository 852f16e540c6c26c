namespace Core.Interfaces.Core
{
    /// <summary>
    /// Defines an interface for objects which track some kind of progress towards some goal.
    /// </summary>
    public interface IStagable
    {
        /// <summary>
        /// Gets the progress in the current stage, as a value from 0 to 1.
        /// </summary>
        float Progress { get; }

        /// <summary>
        /// Gets or sets the index at which this today is considered complete. Incrementing the stage beyond this
        /// will cause further increments of the stage to be ignored.
        /// </summary>
        int MaxStage { get; set; }

        /// <summary>
        /// Gets the current progress stage.
        /// </summary>
        int CurrentStage { get; }

        /// <summary>
        /// Moves to the next progress stage, if close enough to the target stage.
        /// </summary>
        void IncrementStage();
    }
}
