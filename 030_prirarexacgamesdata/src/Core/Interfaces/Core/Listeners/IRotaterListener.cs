namespace Core.Interfaces.Core.Listeners
{
    /// <summary>
    /// Interface for listening to ITouchRotater events.
    /// </summary>
    public interface IRotaterListener
    {
        /// <summary>
        /// Called when spin velocity has changed.
        /// </summary>
        /// <param name="velocity">The new velocity between -1 and 1.</param>
        void OnVelocityChanged(float velocity);

        /// <summary>
        /// Called when spin rotation has changed.
        /// </summary>
        /// <param name="rotation">Cumulative angle (in radians) spun since last time.</param>
        void OnRotationChanged(float rotation);

        /// <summary>
        /// On rotator click.
        /// </summary>
        void OnPressed();

        /// <summary>
        /// On rotator unclick.
        /// </summary>
        void OnReleased();
    }
}
