namespace Core.Interfaces.Core.GameEvents
{
    using global::Core.Data.GameEvents;

    /// <summary>
    /// Defines an interface for processing <see cref="PlayerEvent"/>.
    /// </summary>
    public interface IPlayerEventService
    {
        /// <summary>
        /// Initialises the PlayerEventService.
        /// <param name="handlers">Collection of <see cref="IPlayerEventHandler"/> that handle events.</param>
        /// </summary>
        void Initialise(params IPlayerEventHandler[] handlers);

        /// <summary>
        /// Adds a PlayerEventHandler.
        /// </summary>
        /// <param name="handler"><see cref="IPlayerEventHandler"/> to be added.</param>
        /// <remarks>
        /// Also to used to add PlayerEventHandlers after <see cref="Initialise"/> has been called.
        /// </remarks>
        void AddHandler(IPlayerEventHandler handler);

        /// <summary>
        /// Processes a <see cref="PlayerEvent"/> for sending to the server.
        /// </summary>
        /// <param name="pEvent"><see cref="PlayerEvent"/> to be processed.</param>
        void TriggerEvent(PlayerEvent pEvent);

        /// <summary>
        /// Creates and processes a <see cref="PlayerEvent"/> for sending to the server.
        /// </summary>
        /// <param name="type"><see cref="PlayerEvent.Type"/> type of the event.</param>
        /// <param name="data">Object to be attached to the PlayerEvent as its Data property.</param>
        /// <remarks>
        /// Convenience method for users of this service.
        /// </remarks>
        void TriggerEvent(PlayerEvent.Type type, object data = null);
    }
}
