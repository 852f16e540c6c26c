namespace Core.Interfaces.Core.GameEvents
{
    using global::Core.Data.GameEvents;

    /// <summary>
    /// Implemented by classes which process <see cref="PlayerEvent"/>.
    /// </summary>
    public interface IPlayerEventHandler
    {
        /// <summary>
        /// Processes an event.
        /// </summary>
        /// <param name="eventData"><see cref="eventData"/> to be processed</param>
        void Process(PlayerEvent eventData);
    }
}
