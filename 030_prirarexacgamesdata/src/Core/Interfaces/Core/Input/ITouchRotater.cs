namespace Core.Interfaces.Core.Input
{
    using Kraken.Core.Interfaces;
    using Listeners;

    /// <summary>
    /// Defines an interface for rotating items on a single axis using a mouse or touch device.
    /// </summary>
    public interface ITouchRotater : INotifier<IRotaterListener>, INameable, IDisposable
    {
        /// <summary>
        /// Gets or sets whether or not this instance should be processing inputs.
        /// </summary>
        bool InputEnabled { get; set; }

        /// <summary>
        /// Gets the total amount this dial has moved since the last time it was reset.
        /// </summary>
        float TotalRotation { get; }

        /// <summary>
        /// Resets values to defaults and forces a calculation to be made.
        /// </summary>
        void Reset();

        /// <summary>
        /// Sets visual dial rotation.
        /// </summary>
        /// <param name="rotation">New rotation.</param>
        void SetRotation(float rotation);
    }
}
