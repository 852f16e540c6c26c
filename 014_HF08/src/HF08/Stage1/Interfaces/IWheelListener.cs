namespace HF08.Stage1.Interfaces
{
    /// <summary>
    /// An interface for listeners of Wheel input.
    /// </summary>
    public interface IWheelListener
    {
        /// <summary>
        /// Called when wheel is hit.
        /// </summary>
        /// <param name="wheel">The wheel that was hit.</param>
        void OnHit(IWheel wheel);

        /// <summary>
        /// Called when [progress complete].
        /// </summary>
        /// <param name="wheel">The wheel that broke.</param>
        void OnProgressComplete(IWheel wheel);

        /// <summary>Called when [break play].</summary>
        /// <param name="wheel">The wheel.</param>
        void OnBreak(IWheel wheel);
    }
}
