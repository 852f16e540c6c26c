namespace Core.Interfaces.Core
{
    /// <summary>
    /// Defines an interface for objects which clear their data.
    /// </summary>
    /// <remarks>
    /// This is primarily to allow for whole system resets.
    /// For more fine-grained resets, or for restting individual instances, define a specific
    /// interface.
    /// </remarks>
    public interface IResettable
    {
        /// <summary>
        /// Resets all data to default.
        /// </summary>
        void Reset();
    }
}
