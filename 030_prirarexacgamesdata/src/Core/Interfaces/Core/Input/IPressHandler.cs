namespace Core.Interfaces.Core.Input
{
    using Kraken.Core.Interfaces;
    using Listeners;
    using OpenTK;

    /// <summary>
    /// Defines an interface for a class that fires an event upon receiving an indicator that it has been clicked.
    /// </summary>
    public interface IPressHandler : INotifier<IPressListener>, INameable, IDisposable
    {
        /// <summary>
        /// Gets or sets whether this IPressHandler should process inputs.
        /// </summary>
        bool InputEnabled { get; set; }

        /// <summary>
        /// Processes indicator that this object has been clicked.
        /// </summary>
        /// <param name="id">Event Category (left-click, right-click, etc.)</param>
        /// <param name="position">Position on mouse event.</param>
        /// <param name="shouldConsume">Returns true if this click should be consumed (preventing further processing).</param>
        /// <param name="data">User data to pass through the press listeners </param>
        /// <returns>True if this click has been handled.</returns>
        bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null);
    }
}
