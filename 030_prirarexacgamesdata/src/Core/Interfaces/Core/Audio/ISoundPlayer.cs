namespace Core.Interfaces.Core.Audio
{
    using System;
    using Kraken.Core.Audio;
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Defines functionality for playing and controlling sound effects on demand.
    /// </summary>
    public interface ISoundPlayer : INameable, IResettable, Kraken.Core.Interfaces.IDisposable
    {
        /// <summary>
        /// Gets or sets the player pitch.
        /// </summary>
        float Pitch { get; set; }

        /// <summary>
        /// Gets or sets the player volume.
        /// </summary>
        float Volume { get; set; }

        /// <summary>
        /// Gets or sets whether the sounds should loop after they've finished.
        /// </summary>
        bool Looping { get; set; }

        /// <summary>
        /// Gets or sets the category defining game settings to play the sounds against.
        /// </summary>
        AudioService.Category Category { get; set; }

        /// <summary>
        /// Gets whether the current effect is playing.
        /// </summary>
        /// <returns>True if the effect is still playing.</returns>
        bool IsPlaying();

        /// <summary>
        /// Plays the current sound.
        /// </summary>
        /// <param name="channel">Optional channel to play sounds on</param>
        void Play(AudioService.Channels channel = AudioService.Channels.FIRST_AVAILABLE);

        /// <summary>
        /// Stops the active sound.
        /// </summary>
        void Stop();

        /// <summary>
        /// Pauses the current playing sound
        /// </summary>
        void Pause();

        /// <summary>
        /// Resumess playback of the sound
        /// </summary>
        void Resume();

        /// <summary>
        /// Fades the volume from its current state to a target over a specified amount of time.
        /// </summary>
        /// <param name="target">Target volume.</param>
        /// <param name="timeInSec">Time to fade.</param>
        void SetFade(float target, TimeSpan timeInSec);
    }
}
