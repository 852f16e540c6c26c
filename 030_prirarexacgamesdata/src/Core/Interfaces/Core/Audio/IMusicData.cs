namespace Core.Interfaces.Core.Audio
{
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Defines functionality for music data
    /// </summary>
    public interface IMusicData : INameable, IDisposable
    {
        /// <summary>
        /// Gets the path to the target audio file.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Gets the time taken to fade between audio.
        /// </summary>
        float FadeTime { get; }

        /// <summary>
        /// Gets the starting volume of the music during the fade time
        /// </summary>
        float StartVolume { get; }

        /// <summary>
        /// Gets the final target volume of the music after the fade time has been reached
        /// </summary>
        float TargetVolume { get; }

        /// <summary>
        /// Gets a value indicating whether this music should  be looped
        /// </summary>
        bool Looping { get; }
    }
}
