namespace Core.Interfaces.Heist.UI
{
    using Kraken.Core.Interfaces;

    /// <summary>
    /// <see cref="IHFUIComponent"/> is implemented by classes which define objects
    /// that will receive update ticks.
    /// </summary>
    public interface IHFUIComponent : IVisible, IDisposable, INameable
    {
        /// <summary>
        /// Gets or sets whether this should be updated.
        /// </summary>
        new bool Active { get; set; }
    }
}
