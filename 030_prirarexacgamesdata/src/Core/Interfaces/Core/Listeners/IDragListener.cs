namespace Core.Interfaces.Core.Listeners
{
    using Input;
    using OpenTK;

    /// <summary>
    /// IDraggable listener intended to be part of a <see cref="IDraggableArea"/>.
    /// </summary>
    public interface IDragListener
    {
        /// <summary>
        /// Called during dragging.
        /// </summary>
        /// <param name="dragDelta">Change from last drag event.</param>
        void OnDrag(Vector2 dragDelta);

        /// <summary>
        /// Called when dragging has stopped.
        /// </summary>
        /// <param name="dragArea">Sender.</param>
        void OnTargetDragComplete(IDraggableArea dragArea);
    }
}
