namespace Core.Common.Events
{
    using Kraken.Core.Events;

    /// <summary>
    /// Defines shared EventHandles.
    /// </summary>
    public static class Defined
    {
        /// <summary>
        /// Defines shared EventHandles for game events.
        /// </summary>
        public static class GameEvents
        {
            /// <summary>
            /// Event for player events
            /// </summary>
            public static readonly EventHandle PlayerEvent = new EventHandle("GameEvent-PlayerEvent");
        }
    }
}
