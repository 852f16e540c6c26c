namespace Core.Interfaces.Core.Effects
{
    using Kraken.Core.Interfaces;
    using Kraken.Core.Layout;
    using OpenTK;

    /// <summary>
    /// Defines an interface for a display element that can animate itself in continuous "glints"
    /// </summary>
    public interface IGlint : INotifier<IGlintListener>, INameable, IDisposable, IVisible
    {
        /// <summary>
        /// Gets or sets the container the glint should display in
        /// </summary>
        Anchor ParentAnchor { get; set; }

        /// <summary>
        /// Gets or sets the offset to use from the parent anchor
        /// </summary>
        Vector2 Offset { get; set; }

        /// <summary>
        /// Gets or sets the physical size of the glint
        /// </summary>
        Vector2 Size { get; set; }

        /// <summary>
        /// Gets or sets the number times this glint should repeat
        /// </summary>
        int Repeats { get; set; }

        /// <summary>
        /// Gets or sets minimum and maximum delay values in seconds (X:Min, Y:Max)
        /// The is the time between glints
        /// i.e. The time between the previous glint ending and the next glint starting
        /// </summary>
        Vector2 DelayRange { get; set; }

        /// <summary>
        /// Gets or sets whether to fade to transparency at the end (or beginning) of a glint
        /// This wears off over time as the game spends more time rendering.
        /// </summary>
        bool ShouldFade { get; set; }

        /// <summary>
        /// Starts the Glints playing
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the Glints playing
        /// </summary>
        void Stop();
    }
}
