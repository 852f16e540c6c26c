namespace Core.Data.PlayerJourney
{
    /// <summary>
    /// Defines tutorial types.
    /// </summary>
    public enum PlayerJourneyStep
    {
        /// <summary>
        /// The Town tutorial.
        /// </summary>
        [PlayerStepName("Town")]
        TOWN,

        /// <summary>
        /// The World Map tutorial.
        /// </summary>
        [PlayerStepName("WorldMap")]
        WORLDMAP,

        /// <summary>
        /// The Slot tutorial.
        /// </summary>
        [PlayerStepName("Slot")]
        SLOT,

        /// <summary>
        /// The popup info for the new city.
        /// </summary>
        [PlayerStepName("NewCity")]
        NEWCITY,

        /// <summary>
        /// The popup info for the high roller feature.
        /// </summary>
        [PlayerStepName("HighRoller")]
        HIGHROLLER,

        /// <summary>
        /// The popup info for the xp+ explanation screen.
        /// </summary>
        [PlayerStepName("XPPlus")]
        XPPLUS,

        /// <summary>
        /// The high roller travel tutorial step
        /// </summary>
        [PlayerStepName("Highroller_Travel")]
        HIGHROLLER_TRAVEL,

        /// <summary>
        /// The popup that hands a returning legacy player the credits of their old account
        /// </summary>
        [PlayerStepName("CollectLegacyCredits")]
        COLLECT_LEGACY_CREDITS,
    }
}
