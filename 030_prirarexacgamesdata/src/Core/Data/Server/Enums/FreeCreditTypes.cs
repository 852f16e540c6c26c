namespace Core.Data.Server.Enums
{
    /// <summary>
    /// Defines types of free credit.
    /// </summary>
    public enum FreeCreditType
    {
        /// <summary>
        /// Defines that some free credits can bit sent to a users account by clicking a facebook link.
        /// </summary>
        FACEBOOK,

        /// <summary>
        /// Defines that some free credits can bit sent to a users account by clicking a twitter link.
        /// </summary>
        TWITTER,

        /// <summary>
        /// Defines that some free credits can bit sent to a users account by spinning a wheel.
        /// </summary>
        WHEEL
    }

    /// <summary>
    /// Defines types of store elements needed when a user purchases items from aura
    /// </summary>
    public enum StoreElementType
    {
        /// <summary>
        /// Defines that we require an element of type Coin.
        /// </summary>
        COINS,

        /// <summary>
        /// Defines that we require an element of type Key.
        /// </summary>
        KEYS,

        /// <summary>
        /// Defines that we require an element of type Wheel.
        /// </summary>
        WHEEL
    }
}
