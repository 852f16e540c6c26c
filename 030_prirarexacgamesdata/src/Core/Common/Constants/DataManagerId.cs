namespace Core.Common.Constants
{
    /// <summary>
    /// Defines data manager keys for caching data.
    /// </summary>
    public static class DataManagerId
    {
        /// <summary>
        /// Defines the key for the stored value of the player's selected game sound volume.
        /// </summary>
        public const string SOUND_VOLUME = "SoundVolume";

        /// <summary>
        /// Defines the key for the stored value of the player's selected game music volume.
        /// </summary>
        public const string MUSIC_VOLUME = "MusicVolume";

        /// <summary>
        /// Defines the key for the stored value of the player's selected game frame-rate (power-saver-enabled) state.
        /// </summary>
        public const string POWER_SAVE = "PowerSaverEnabled";

        /// <summary>
        /// Defines the key for the stored value of the game's push-notification enabled state.
        /// </summary>
        public const string NOTIFICATIONS = "NotificationsEnabled";

        /// <summary>
        /// Defines the key for the stored value of the number of times the player has purchased on-site.
        /// </summary>
        public const string PURCHASE_COUNT = "PurchaseCount";
    }
}
