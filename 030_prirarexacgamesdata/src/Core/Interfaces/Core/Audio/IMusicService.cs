namespace Core.Interfaces.Core.Audio
{
    using System;
    using System.Collections.Generic;
    using Kraken.Core.Audio;
    using Kraken.Core.Audio.Interfaces;

    /// <summary>
    /// Defines functionality for playing music through the audio service
    /// </summary>
    public interface IMusicService
    {
        /// <summary>
        /// Sets the parameters for the music-service. Should be called once on specification before calling any playback functions
        /// </summary>
        /// <param name="reservedChannelA">Music will play on channel A by default</param>
        /// <param name="reservedChannelB">Music  will transition to channel B by default</param>
        /// <param name="musicCategory">Sets the category for all music playback</param>
        void Initialise(AudioService.Channels reservedChannelA = AudioService.Channels.RESERVED_TENTH,
            AudioService.Channels reservedChannelB = AudioService.Channels.RESERVED_ELEVENTH,
            AudioService.Category musicCategory = AudioService.Category.MUSIC);


        /// <summary>
        /// Loads music-data to be played upon request. 
        /// </summary>
        /// <param name="musicData">Data to load.</param>
        void Load(IMusicData musicData);

        /// <summary>
        /// Loads multiple music-data to be played upon request.
        /// </summary>
        /// <param name="musicData">Data to load.</param>
        void Load(IEnumerable<IMusicData> musicData);

        /// <summary>
        /// Loads multiple music-data to be played upon request.
        /// </summary>
        /// <param name="musicData">Data to load.</param>
        void Load(params IMusicData[] musicData);

        /// <summary>
        /// Plays music with the input name
        /// </summary>
        /// <param name="name">The name of music to play</param>
        void Play(string name);

        /// <summary>
        /// Plays music with the input user data object
        /// </summary>
        /// <param name="musicData">The user data to play</param>
        void Play(IMusicData musicData);

        /// <summary>
        /// Plays music by immediately stopping the active music and transitioning to the new music.
        /// </summary>
        /// <param name="music">Music instance to play</param>
        void Play(IAudioPlayer music);

        /// <summary>
        /// Plays music instantly with a volume and loop-option
        /// </summary>
        /// <param name="audioPath">Path to new music</param>
        /// <param name="volume">
        /// Playback volume from float.MinValue (silent) to float.MaxValue (max amplitude)
        /// </param>
        /// <param name="looping">True if the music should loop</param>
        /// <param name="onComplete">Optional function to call once the music completes</param>
        void Play(string audioPath, float volume = 1, bool looping = true, Action onComplete = null);

        /// <summary>
        /// Plays music by fading-out the current music and fading in the new music if it can be played for an allotted time
        /// </summary>
        /// <param name="audioPath">Path to new music</param>
        /// <param name="fadeTime">The time in seconds for the fade in and fade out to execute</param>
        /// <param name="startVolume">The starting volume for the new music</param>
        /// <param name="targetVolume">The volume that the new music will attempt to fade into</param>
        /// <param name="looping">True if the music should loop</param>
        /// <param name="onFadeInComplete">Optional function to call once the music has faded-in completely</param>
        /// <param name="onComplete">Optional function to call once the music is complete (may not work if looping is true)</param>
        void Play(string audioPath, float fadeTime = 0.5f, float startVolume = 0, float targetVolume = 1,
            bool looping = true, Action<IMusicService> onFadeInComplete = null, Action onComplete = null);

        /// <summary>
        /// Pauses the current playback music
        /// </summary>
        void Pause();

        /// <summary>
        /// Plays music that was previously playing
        /// </summary>
        void Resume();

        /// <summary>
        /// Stops the current music track
        /// </summary>
        /// <param name="fadeOut">True if the music should fade out.  False if it should stop immediately</param>
        /// <param name="fadeTime">The fade time in seconds</param>
        /// <param name="onStopped">An optional function to call once the music has fully stopped</param>
        void Stop(bool fadeOut = false, float fadeTime = 0.5f, Action<IMusicService> onStopped = null);

        /// <summary>
        /// Sets the volume of the global audio service to a new level.  This is useful for linking music volume to sliders.
        /// </summary>
        /// <param name="volume">New volume from float.MinValue (silent) to float.MaxValue (max amplitude)</param>
        /// <param name="duration">
        /// An optional duration to ease to the final volume.  If the value is less than or equal to 0,
        /// then the value is set instantly.
        /// </param>
        /// <param name="onComplete">An optional function to call once the volume changes are complete</param>
        void SetVolume(float volume, float duration = 0, Action<IMusicService> onComplete = null);

        /// <summary>
        /// Sets the playback pitch for the music
        /// </summary>
        /// <param name="pitch">New pitch from float.MinValue (silent) to float.MaxValue (max amplitude)</param>
        /// <param name="duration">
        /// An optional duration to ease to the final pitch. If the value is less than or equal to 0,
        /// then the value is set instantly.
        /// </param>
        /// <param name="onComplete">An optional function to call once the pitch changes are complete</param>
        void SetPitch(float pitch, float duration= 0, Action<IMusicService> onComplete = null);

        /// <summary>
        /// Removes the data from the buffer as a means of managing memory. 
        /// </summary>
        /// <param name="name">The name of the data</param>
        void UnloadMusicData(string name);

        /// <summary>
        /// Removes the all data from the buffer as a means of managing memory. 
        /// </summary>
        void UnloadMusicData();
    }
}
