namespace Core.Common.Objects.PlayerAlert
{
    /// <summary>
    /// Defines an interface for listening to server watcher events.
    /// </summary>
    public interface IServerWatcherListener
    {
        /// <summary>
        /// Called when we reconnect with the server after having been lost.
        /// </summary>
        void OnReconnect();

        /// <summary>
        /// Called when we went too long without a ping.
        /// </summary>
        void OnLongDelay();
    }
}
