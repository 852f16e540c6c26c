namespace Core.Interfaces.Core.Effects
{
    /// <summary>
    /// Defines an interface for listening to updates a IGlint instance
    /// </summary>
    public interface IGlintListener
    {
        /// <summary>
        /// Called when a glint has repeated in its cycle
        /// </summary>
        /// <param name="repeatCount">Number of repeats</param>
        void GlintRepeated(int repeatCount);

        /// <summary>
        /// Signals that the glint has completed its whole cycle
        /// </summary>
        void GlintCompleted();
    }
}
