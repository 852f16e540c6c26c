namespace Core.Interfaces.Core.Input
{
    using Kraken.Core.Interfaces;
    using Listeners;
    using OpenTK;

    /// <summary>
    /// Defines an interface for a Vector2 position (in screen space) which can be draggable.
    /// </summary>
    /// <remarks>
    /// Target dragging is where the Vector2 snaps to a particular position if it is released close enough said position.
    /// </remarks>
    public interface IDraggableArea : INotifier<IDragListener>, INameable, IDisposable
    {
        /// <summary>
        /// Enables or disables input handling.
        /// </summary>
        bool InputEnabled { get; set; }

        /// <summary>
        /// Gets whether or not the area is currently in "drag state".
        /// </summary>
        bool Dragging { get; }

        /// <summary>
        /// Sets a target which will be snapped to if dragging stops when in range of this position.
        /// </summary>
        /// <param name="startPosition">Expected default position of the draggable, as defined in the AtlasLibrary.</param>
        /// <param name="targetPosition">World position.</param>
        /// <param name="immediate">Whether this should be snapped to immediately, or smoothly move there.</param>
        void SetDragTarget(Vector2 startPosition, Vector2 targetPosition, bool immediate = false);
    }
}
