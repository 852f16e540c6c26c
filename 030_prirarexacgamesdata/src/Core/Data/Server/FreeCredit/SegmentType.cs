namespace Core.Data.Server.FreeCredit
{
    /// <summary>
    /// Defines the different types of segments contained in a wheel.
    /// </summary>
    public enum WheelSegmentType
    {
        /// <summary>
        /// Segment for multiplying value by multiplier.
        /// </summary>
        MULTIPLIER,

        /// <summary>
        /// Segment for selecting a value at random and using it in calculation.
        /// </summary>
        KEYS,

        /// <summary>
        /// Segment for showing type of calculation.
        /// </summary>
        ARROW,
    }
}
