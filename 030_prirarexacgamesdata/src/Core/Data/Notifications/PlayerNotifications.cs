namespace Core.Data.Notifications
{
    /// <summary>
    /// Defines the keys for notifications that can be left for users.
    /// </summary>
    public enum PlayerNotifications
    {
        /// <summary>
        /// Notification for when a town with available stars.
        /// </summary>
        TOWN_AVAILABLE,

        /// <summary>
        /// Notification for when we haven't seen a slot in a while.
        /// </summary>
        SLOT_NOT_SEEN
    }
}
