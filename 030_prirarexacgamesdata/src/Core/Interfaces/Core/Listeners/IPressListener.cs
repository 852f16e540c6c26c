namespace Core.Interfaces.Core.Listeners
{
    using OpenTK;

    /// <summary>
    /// Defines an interface for listening to a IPressHandler.
    /// IPresses are things like mouse clicks on objects or touches.
    /// </summary>
    public interface IPressListener
    {
        /// <summary>
        /// Called by IPressHandler.OnMousePress().
        /// </summary>
        /// <param name="position">Position on mouse event.</param>
        void OnPress(Vector2 position);
    }
}
