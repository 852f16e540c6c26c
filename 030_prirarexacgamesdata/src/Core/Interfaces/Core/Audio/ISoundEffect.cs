namespace Core.Interfaces.Core.Audio
{
    using Kraken.Core.Audio;
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Defines functionality for playing and controlling a sound effect.
    /// </summary>
    public interface ISoundEffect : INameable, IDisposable
    {
        /// <summary>
        /// Gets or sets the effect playback pitch.
        /// </summary>
        float Pitch { get; set; }

        /// <summary>
        /// Gets or sets the effect playback volume.
        /// </summary>
        float Volume { get; set; }

        /// <summary>
        /// Gets or sets whether the effect should restart indefinitely.
        /// </summary>
        bool Looping { get; set; }

        /// <summary>
        /// Gets or sets the category defining game settings to play the effect against.
        /// </summary>
        AudioService.Category Category { get; set; }

        /// <summary>
        /// Plays the sound.
        /// </summary>
        void Play();

        /// <summary>
        /// Gets whether the effect is still playing.
        /// </summary>
        /// <returns>True if the effect is still playing.</returns>
        bool IsPlaying();

        /// <summary>
        /// Stops the active sound.
        /// </summary>
        void Stop();
    }
}
