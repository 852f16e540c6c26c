namespace Core.Common.Audio
{
    using System;
    using System.Collections.Generic;
    using Core.Interfaces.Core.Audio;
    using Helper;
    using Kraken.Core.Audio;
    using Kraken.Core.Audio.Interfaces;
    using Kraken.Core.ErrorManagement;
    using Kraken.Core.Events;
    using Kraken.Core.Graphics.Glide;
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Provides a simple interface for playing looping background music.  By default, all music will play in stream mode since it is the more
    /// common use case.  This also provides a simple interface for transitioning between two streams with fade-in/fades-out.  There are two
    /// music playback channels reserved for use.  Each call to Play with fade-in will use the opposite channel from the last call to Play.  The
    /// music service will prevent the same music track from being played twice in a row.  This will prevent looping sounds that might have
    /// a noticeable loop point from restarting and causing a seam in the playback.
    /// </summary>
    /// <remarks>
    /// The use of two channels is necessary to allow seamless crossfade transitions between two music tracks and so that the same track is not
    /// played in a row.  If the same channel is used, it is possible to hear a level dip between loop iterations since the fade-in and fade-out
    /// tweens will run simultaneously.
    /// </remarks>
    public class MusicService : IMusicService
    {
        /// <summary>
        /// Keyed by IMusicData.Name. The Load overloads use Dictionary.Add, so loading a second
        /// entry with an existing name throws.
        /// </summary>
        private readonly Dictionary<string, IMusicData>
            _LoadedMusicData = new Dictionary<string, IMusicData>();

        private readonly string _CallbackGroup = CallbackGroup.Create();
        private readonly Tweener _Tweener = new Tweener(true);

        /// <summary>
        /// _CurrentChannel starts at the enum's default value, so the first GetNextChannel call
        /// returns channel A unless A is that default value.
        /// </summary>
        private AudioService.Channels _ChannelA;
        private AudioService.Channels _ChannelB;
        private AudioService.Channels _CurrentChannel;

        private AudioService.Category _MusicServiceCategory;

        private IAudioPlayer _CurrentMusic, _NextMusic;
        private string _CurrentAudioPath;

        private TimedCallback _FadeCompleteCallback;

        private float _Volume;
        private float _Pitch;

        /// <summary>
        /// Sets the default volume to play all actively playing music tracks
        /// </summary>
        private float Volume
        {
            get => _Volume;
            set
            {
                _Volume = value;
                // This applies to the whole category, so every player in it is affected, not only
                // the current track.
                AudioService.Instance.SetCategoryVolume(_MusicServiceCategory, _Volume);
            }
        }

        /// <summary>
        /// Sets the pitch to play all actively playing music tracks
        /// </summary>
        public float Pitch
        {
            get => _Pitch;
            set
            {
                _Pitch = value;
                // The value is kept even with no track so the next Play can apply it. Only
                // _CurrentMusic is updated, not a track that is fading in.
                if (_CurrentMusic == null)
                {
                    return;
                }

                _CurrentMusic.Pitch = _Pitch;
            }
        }

        /// <summary>
        /// Sets the parameters for the music-service. Should be called once on specification before calling any playback functions.
        /// </summary>
        /// <param name="reservedChannelA">Music will play on channel A by default</param>
        /// <param name="reservedChannelB">Music  will transition to channel B by default</param>
        /// <param name="musicCategory">Sets the category for all music playback</param>
        public void Initialise(AudioService.Channels reservedChannelA = AudioService.Channels.RESERVED_TENTH,
            AudioService.Channels            reservedChannelB = AudioService.Channels.RESERVED_ELEVENTH,
            AudioService.Category            musicCategory = AudioService.Category.MUSIC)
        {
            _ChannelA     = reservedChannelA;
            _ChannelB     = reservedChannelB;
            _MusicServiceCategory = musicCategory;

            // Reserve the music channels to avoid any general sound effects from playing on them.
            AudioService.Instance.ReserveChannel(_ChannelA);
            AudioService.Instance.ReserveChannel(_ChannelB);

            // Goes through the setter so a track that is already playing also picks up the reset
            // pitch.
            Pitch = 1;
        }

        /// <summary>
        /// Loads music-data to be played upon request. 
        /// </summary>
        /// <param name="musicData">Data to load.</param>
        public void Load(IMusicData musicData)
        {
            if (musicData == null)
            {
                return;
            }
            _LoadedMusicData.Add(musicData.Name, musicData);
        }

        /// <summary>
        /// Loads multiple music-data to be played upon request.
        /// </summary>
        /// <param name="musicData">Data to load.</param>
        public void Load(IEnumerable<IMusicData> musicData)
        {
            foreach (IMusicData music in musicData)
            {
                if (music == null)
                {
                    continue;
                }
                _LoadedMusicData.Add(music.Name, music);
            }
        }

        /// <inheritdoc />
        public void Load(params IMusicData[] musicData)
        {
            foreach (IMusicData music in musicData)
            {
                if (music == null)
                {
                    continue;
                }
                _LoadedMusicData.Add(music.Name, music);
            }
        }

        /// <inheritdoc />
        public void Play(string name)
        {
            // Unknown names are ignored without a log. CanPlayMusic is not reached for them.
            if (!_LoadedMusicData.ContainsKey(name))
            {
                return;
            }

            IMusicData data = _LoadedMusicData[name];
            if (!CanPlayMusic(data.Path))
            {
                return;
            }

            Play(data.Path, data.FadeTime, data.StartVolume, data.TargetVolume, data.Looping);
        }

        /// <inheritdoc />
        public void Play(IMusicData musicData)
        {
            if (musicData == null)
            {
                return;
            }

            if (!CanPlayMusic(musicData.Path))
            {
                return;
            }

            Play(musicData.Path, musicData.FadeTime, musicData.StartVolume, musicData.TargetVolume, musicData.Looping);
        }

        /// <summary>
        /// Plays music by immediately stopping the active music and transitioning to the new music.
        /// </summary>
        /// <param name="music">Music instance to play</param>
        public void Play(IAudioPlayer music)
        {
            // The pending crossfade is finished first, so its swap of current and next tracks
            // happens before the new player replaces them.
            CancelAndCompleteCallback(_FadeCompleteCallback);
            // Passing the player that is already current restarts it instead of disposing it.
            if (!ReferenceEquals(_CurrentMusic, music))
            {
                CleanupTrack(_CurrentMusic);
            }
            // The path is cleared because this player has none, so the next path-based Play is
            // never refused as a repeat.
            _CurrentAudioPath = string.Empty;
            _CurrentMusic = music;
            _CurrentMusic.Category = _MusicServiceCategory;
            _CurrentMusic.Pitch = Pitch;
            _CurrentMusic.Play();
        }

        /// <summary>
        /// Plays music instantly with a volume and loop-option
        /// </summary>
        /// <param name="audioPath">Path to new music</param>
        /// <param name="volume">
        /// Playback volume from float.MinValue (silent) to float.MaxValue (max amplitude)
        /// </param>
        /// <param name="looping">True if the music should loop</param>
        /// <param name="onComplete">Optional function to call once the music completes</param>
        public void Play(string audioPath, float volume = 1, bool looping = true, Action onComplete = null)
        {
            if (!CanPlayMusic(audioPath))
            {
                return;
            }

            // Make sure the fade out callback is called before playing the next music.  Otherwise, it
            // might ruin the new track.
            CancelAndCompleteCallback(_FadeCompleteCallback);

            // The path is recorded before the player exists, so a repeat request for the same path
            // is refused from now on.
            _CurrentAudioPath = audioPath;
            // Completing the fade callback normally leaves _NextMusic null. Cleaning up both
            // covers either state.
            CleanupTrack(_CurrentMusic);
            CleanupTrack(_NextMusic);

            _CurrentMusic =
                AudioService.Instance.CreateAudioPlayer(audioPath, true, GetNextChannel(), onComplete, volume);

            _CurrentMusic.Category = _MusicServiceCategory;
            _CurrentMusic.Looping = looping;
            _CurrentMusic.Pitch = Pitch;
        }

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
        public void Play(string audioPath, float fadeTime = 0.5f, float startVolume = 0, float targetVolume = 1,
            bool                            looping              = true, Action<IMusicService> onFadeInComplete = null, Action onComplete = null)
        {
            if (!CanPlayMusic(audioPath))
            {
                return;
            }

            // A zero or negative fade plays instantly at targetVolume. onFadeInComplete is never
            // invoked on this path.
            if (fadeTime <= 0)
            {
                Play(audioPath, targetVolume, looping, onComplete);
                return;
            }

            // Make sure the fade out callback is called before playing the next music.  Otherwise, it
            // might ruin the new track or not call the old projects callback properly
            CancelAndCompleteCallback(_FadeCompleteCallback);

            // Alternating channels keeps the incoming track off the channel the outgoing track is
            // still fading on.
            _NextMusic = AudioService.Instance.CreateAudioPlayer(audioPath, true, GetNextChannel(), onComplete,
                startVolume);

            _NextMusic.Category = _MusicServiceCategory;
            _NextMusic.Looping = looping;
            _NextMusic.Volume = startVolume;
            _NextMusic.Pitch = Pitch;
            // Set now rather than when the fade completes, so requesting the same track again
            // during the crossfade is refused.
            _CurrentAudioPath = audioPath;

            // Call the different fades without callbacks.  The callbacks should not be used on the audio stream
            // since this seems to cause it to block the stream from being played back properly.
            _CurrentMusic?.SetFade(0f, TimeSpan.FromSeconds(fadeTime));
            _NextMusic.SetFade(targetVolume, TimeSpan.FromSeconds(fadeTime));

            // Add a callback to stop the previous track once it has faded-out completely.  It also executes the
            // callback that is expected to be called once the new music has faded-in.
            _FadeCompleteCallback = new TimedCallback(TimeSpan.FromSeconds(fadeTime), () =>
            {
                CleanupTrack(_CurrentMusic);
                _CurrentMusic = _NextMusic;
                _CurrentMusic.Category = _MusicServiceCategory;
                _NextMusic = null;
                onFadeInComplete?.Invoke(this);
            }, _CallbackGroup);
        }

        /// <inheritdoc />
        public void Pause()
        {
            // Returns before the pending crossfade is touched, so a fade in progress keeps running
            // when nothing is playing.
            if (_CurrentMusic == null || !_CurrentMusic.Playing)
            {
                return;
            }

            // Make sure the fade out callback is called before playing the next music.  Otherwise, it
            // might ruin the new track.
            CancelAndCompleteCallback(_FadeCompleteCallback);
            _CurrentMusic.Pause();
        }

        /// <inheritdoc />
        public void Resume()
        {
            if (_CurrentMusic == null || !_CurrentMusic.Paused)
            {
                return;
            }

            _CurrentMusic.Resume();
        }

        /// <summary>
        /// Stops the current music track
        /// </summary>
        /// <param name="fadeOut">True if the music should fade out.  False if it should stop immediately</param>
        /// <param name="fadeTime">The fade time in seconds</param>
        /// <param name="onStopped">An optional function to call once the music has fully stopped</param>
        public void Stop(bool fadeOut = false, float fadeTime = 0.5f, Action<IMusicService> onStopped = null)
        {
            // Make sure the fade out callback is called before playing the next music.  Otherwise, it
            // might ruin the new track.
            CancelAndCompleteCallback(_FadeCompleteCallback);
            if (fadeOut)
            {
                // With fadeOut and no current track this returns early, and onStopped is never
                // invoked.
                if (_CurrentMusic == null)
                {
                    return;
                }

                // Fade out the music by tweening the volume down to zero in the tween-update function.
                IAudioPlayer fadingMusic = _CurrentMusic;
                _Tweener.Tween(fadingMusic, new {Volume = 0}, fadeTime)
                    .OnComplete(() => { CleanupTrack(fadingMusic); onStopped?.Invoke(this); });
            }
            else
            {
                _CurrentMusic?.Stop();
            }

            _CurrentMusic     = null;
            _CurrentAudioPath = string.Empty;

            // Without a fade the listener runs right away. With a fade it runs from the tween's
            // completion instead.
            if (!fadeOut)
            {
                onStopped?.Invoke(this);
            }
        }

        /// <summary>
        /// Sets the volume of the global audio service to a new level.  This is useful for linking music volume to sliders.
        /// </summary>
        /// <param name="volume">New volume from float.MinValue (silent) to float.MaxValue (max amplitude)</param>
        /// <param name="duration">
        /// An optional duration to ease to the final volume.  If the value is less than or equal to 0,
        /// then the value is set instantly.
        /// </param>
        /// <param name="onComplete">An optional function to call once the volume changes are complete</param>
        public void SetVolume(float volume, float duration = 0, Action<IMusicService> onComplete = null)
        {
            // onComplete is invoked only on the tweened path. An instant change does not call it.
            if (duration > 0)
            {
                _Tweener.Tween(this, new {Volume = volume}, duration).OnComplete(() => { onComplete?.Invoke(this); });
                return;
            }

            Volume = volume;
        }

        /// <inheritdoc />
        public void SetPitch(float pitch, float duration = 0, Action<IMusicService> onComplete = null)
        {
            // onComplete is invoked only on the tweened path. An instant change does not call it.
            if (duration > 0)
            {
                _Tweener.Tween(this, new {Pitch = pitch}, duration).OnComplete(() => { onComplete?.Invoke(this); });
                return;
            }

            Pitch = pitch;
        }

        /// <summary>
        /// Removes the data from the buffer as a means of managing memory. 
        /// </summary>
        /// <param name="name">The name of the data</param>
        public void UnloadMusicData(string name)
        {
            if (!_LoadedMusicData.ContainsKey(name))
            {
                return;
            }
            _LoadedMusicData.Remove(name);
        }


        /// <summary>
        /// Removes the all data from the buffer as a means of managing memory. 
        /// </summary>
        public void UnloadMusicData()
        {
            // Only the lookup table is cleared. Music that is playing and the current path are
            // left as they are.
            _LoadedMusicData.Clear();
        }

        /// <summary>
        /// Determines whether the music can be played.  It makes sure that it is a new track and that it is loaded.
        /// </summary>
        /// <param name="audioPath">Path to the music file</param>
        /// <returns>True if the track can be played. False otherwise.</returns>
        private bool CanPlayMusic(string audioPath)
        {
            // Do not play the same music file twice in a row.  Otherwise, it is possible to hear the music restart
            // when looping.
            if (_CurrentAudioPath == audioPath)
            {
                Logger.Log(Logger.LogType.WARNING, $"{GetType()} didn't play {audioPath} because it was already playing.");
                return false;
            }

            // The music track must be loaded before it can be played back.
            if (!AudioService.Instance.AudioDataLoaded(audioPath))
            {
                Logger.Log(Logger.LogType.WARNING , $"{GetType()} couldn't play the track {audioPath} because it is not loaded.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the music playback channel that should be used.  The channel alternates between channels A and B.
        /// </summary>
        /// <returns>The music playback channel enum value</returns>
        private AudioService.Channels GetNextChannel()
        {
            // Assigns and returns the toggled channel in one step, so consecutive calls go A, B,
            // A, B.
            return _CurrentChannel = _CurrentChannel == _ChannelA ? _ChannelB : _ChannelA;
        }

        /// <summary>
        /// Prepares the track to be free.
        /// </summary>
        /// <param name="track">Track to cleaup</param>
        private void CleanupTrack(IAudioPlayer track)
        {
            // Null-tolerant, so callers can pass a current or next track that was never created.
            track?.Stop();
            track?.Dispose();
        }

        /// <summary>
        /// Makes sure that the callback is called before it is canceled.  This prevents calls to
        /// the old callback after the new music track has started.
        /// </summary>
        /// <param name="callback">Callback to complete and cancel</param>
        private void CancelAndCompleteCallback(TimedCallback callback)
        {
            // The function runs before the timer is cancelled, so the pending swap takes effect
            // now and the timer does not fire it later.
            callback?.CallFunction();
            callback?.CancelTimer();
        }
    }
}
