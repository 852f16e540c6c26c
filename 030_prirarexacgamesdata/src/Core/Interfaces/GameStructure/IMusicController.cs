namespace Core.Interfaces.GameStructure
{
    using System;
    using Kraken.Core.Audio;
    using Kraken.Core.Audio.Interfaces;

    /// <summary>
    /// Interface for a class that controls playing of music in our games.
    /// </summary>
    public interface IMusicController
    {
        /// <summary>
        /// Reserves the two music channels for use on the common music implementation.
        /// </summary>
        /// <param name="musicChannel">Channel used by music.</param>
        /// <param name="nextMusicChannel">Channel used by next when crossfading.</param>
        void ReserveMusicChannel(
            AudioService.Channels musicChannel     = AudioService.Channels.RESERVED_ELEVENTH,
            AudioService.Channels nextMusicChannel = AudioService.Channels.RESERVED_TENTH);

        /// <summary>
        /// Explicitly set the volume level of the music.
        /// </summary>
        /// <param name="volume">The new volume level.</param>
        void SetVolume(float volume);

        /// <summary>
        /// Fades the volume of the music to a new volume level over a time span.
        /// </summary>
        /// <param name="volume">The new volume level.</param>
        /// <param name="fadeTime">The fade time.</param>
        void FadeVolume(float volume, TimeSpan fadeTime);

        /// <summary>
        /// Used to start playing a music clip preloaded in the audio service.
        /// </summary>
        /// <param name="audioFile">The music to play.</param>
        /// <param name="fadeTime">The fade time.</param>
        /// <returns>A reference to the playing audio player.</returns>
        IAudioPlayer Play(string audioFile, TimeSpan fadeTime);
    }
}
