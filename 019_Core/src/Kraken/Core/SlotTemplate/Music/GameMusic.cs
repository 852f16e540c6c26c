/*
 * Keeps one looping background track playing on a pair of reserved audio channels, and alternates
 * between them so a new track can crossfade in while the old one fades out. All state is static:
 * the active player, an optional incoming player, the channel the next player will start on, and a
 * pending TimedCallback that completes a crossfade. Init must run first to set the default volumes
 * and reserve both channels. Before touching the active player, volume changes and new tracks
 * settle any pending crossfade, either by calling its completion early or by cancelling its timer.
 */
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.Events;
using Kraken.Core.Platform;
using System;

namespace Kraken.Core.SlotTemplate.Music
{
    public class GameMusic
    {
        /// <summary>
        /// Updated as soon as a track is requested, even while its crossfade is still running.
        /// </summary>
        public static string CurrentSoundPath => _ActiveSoundPath;
        private static string _ActiveSoundPath = "";

        private static float _DefaultThemeVolume;
        private static float _DefaultLowThemeVolume;

        private static AudioService.Channels _MusicChannel;
        private static AudioService.Channels _NextMusicChannel;
        /// <summary>
        /// Flipped between the two channels before each new track in the fading overload, so the
        /// incoming player never starts on the outgoing player's channel.
        /// </summary>
        private static AudioService.Channels _StartNextMusicOnChannel;

        private static IAudioPlayer _ActiveMusic;
        private static IAudioPlayer _NextMusic;
        /// <summary>
        /// Set only while a crossfade is pending; its delegate promotes the incoming player to
        /// active.
        /// </summary>
        private static TimedCallback _TransitionCallback;

        /// <summary>
        /// Initializes default values for the Game Music class
        /// </summary>
        /// <param name="defaultThemeVolume"></param>
        /// <param name="defaultLowThemeVolumne"></param>
        /// <param name="musicChannel"></param>
        /// <param name="nextMusicChannel"></param>
        internal static void Init(float defaultThemeVolume = 0.6f,
                                  float defaultLowThemeVolumne = 0.3f,
                                  AudioService.Channels musicChannel = AudioService.Channels.CHANNEL_16,
                                  AudioService.Channels nextMusicChannel = AudioService.Channels.CHANNEL_15)
        {
            _DefaultThemeVolume = defaultThemeVolume;
            _DefaultLowThemeVolume = defaultLowThemeVolumne;
            _MusicChannel = musicChannel;
            _NextMusicChannel = nextMusicChannel;

            AudioService.Instance.ReserveChannel(_MusicChannel);
            AudioService.Instance.ReserveChannel(_NextMusicChannel);

            // Because this starts on the next channel, the first new track in the fading overload
            // flips onto the main music channel.
            _StartNextMusicOnChannel = _NextMusicChannel;
        }

        /// <summary>
        /// Sets the game volume
        /// </summary>
        /// <param name="reduced"></param>
        /// <param name="timeTaken"></param>
        public static void SetVolume(bool reduced, TimeSpan? timeTaken = null)
        {
            // Calling the pending completion first promotes any incoming track, so the fade below
            // applies to it and not to the track fading out.
            _TransitionCallback?.CallFunction();
            _TransitionCallback?.CancelTimer();
            // With Init's defaults, reduced fades to 0.3 and otherwise to 0.6; a null timeTaken
            // changes the volume at once.
            _ActiveMusic?.SetFade(reduced ? _DefaultLowThemeVolume : _DefaultThemeVolume, timeTaken ?? TimeSpan.Zero);
        }

        /// <summary>
        /// Sets the game volume to a specific level.
        /// </summary>
        /// <param name="volumeExact"></param>
        /// <param name="timeTaken"></param>
        public static void SetVolume(float volumeExact, TimeSpan timeTaken)
        {
            _TransitionCallback?.CallFunction();
            _TransitionCallback?.CancelTimer();
            _ActiveMusic?.SetFade(volumeExact, timeTaken);
        }

        /// <summary>
        /// Calling this function will cause the music to stop, a new piece of music will be started and a new volume will be set immediately. This function will stop the currently playing music
        /// </summary>
        /// <param name="soundPath"></param>
        /// <param name="volume"></param>
        public static void PlayMusic(string soundPath, float volume)
        {
            _TransitionCallback?.CancelTimer();
            _TransitionCallback = null;
            _ActiveMusic?.Stop();
            _NextMusic?.Stop();
            _ActiveMusic = null;
            _NextMusic = null;
            // This overload does not flip channels, so it reuses the channel the previous track
            // started on.
            _ActiveMusic = AudioService.Instance.CreateAudioPlayer(AudioService.Instance.GetAudioData(soundPath), true, _StartNextMusicOnChannel);
            _ActiveMusic.Looping = true;
            _ActiveMusic.Volume = volume;
            _ActiveSoundPath = soundPath;
        }

        /// <summary>
        /// Plays a piece of music. Options to fade and set initial volume can be used. 
        /// </summary>
        /// <param name="soundPath"></param>
        /// <param name="defaultVolume"></param>
        /// <param name="fade"></param>
        /// <param name="fadeTimeSpan"></param>
        /// <param name="callPrevious"></param>
        public static void PlayMusic(string soundPath, bool defaultVolume = true, bool fade = true, TimeSpan? fadeTimeSpan = null, bool callPrevious = true)
        {
            // The 2-second default applies only when fading; with fade false, fadeTimeSpan is
            // never read.
            if (fade && !fadeTimeSpan.HasValue)
            {
                fadeTimeSpan = TimeSpan.FromSeconds(2);
            }
            // With callPrevious false, the timer is cancelled and the incoming player is promoted
            // directly, which skips the callback's volume reset. If nothing is queued, the active
            // track is stopped and none is left.
            if (callPrevious)
            {
                _TransitionCallback?.CallFunction();
            }
            else
            {
                _TransitionCallback?.CancelTimer();
                SwapNext();
            }
            _TransitionCallback = null;
            float volume = defaultVolume ? _DefaultThemeVolume : _DefaultLowThemeVolume;
            float currentVolume = _ActiveMusic?.Volume ?? 0;
            // The same track is still audible, so only its level changes.
            if (_ActiveSoundPath == soundPath && currentVolume > 0)
            {
                // With defaults 0.6/0.3, an active volume of 0.6 and defaultVolume true give 0.6 >
                // 0.3 == true, so nothing changes; at 0.3 the test is false, so it fades up to
                // 0.6.
                if ((_ActiveMusic != null && _ActiveMusic.Volume > _DefaultLowThemeVolume) == defaultVolume)
                {
                    return;
                }
                _ActiveMusic?.SetFade(volume, fade ? fadeTimeSpan.Value : TimeSpan.Zero);
                _ActiveSoundPath = soundPath; 
                return;
            }
            _StartNextMusicOnChannel = _StartNextMusicOnChannel == _MusicChannel ? _NextMusicChannel : _MusicChannel;
            // Without a fade, the old player is stopped, disposed and replaced at the target
            // volume immediately.
            if (!fade)
            {
                _ActiveMusic?.Stop();
                _ActiveMusic?.Dispose();
                _ActiveMusic = AudioService.Instance.CreateAudioPlayer(AudioService.Instance.GetAudioData(soundPath), true, _StartNextMusicOnChannel);
                _ActiveMusic.Looping = true;
                _ActiveMusic.Volume = volume;
            }
            else
            {
                _ActiveMusic?.SetFade(0, fadeTimeSpan.Value);
                _NextMusic = AudioService.Instance.CreateAudioPlayer(AudioService.Instance.GetAudioData(soundPath), true, _StartNextMusicOnChannel);
                _NextMusic.Looping = true;
                // The new track starts almost silent and rises over the same span in which the old
                // one falls to 0.
                _NextMusic.Volume = 0.001f;
                _NextMusic.SetFade(volume, fadeTimeSpan.Value);
                // When the span ends, the faded player is disposed, the new one becomes active and
                // its volume snaps to the target.
                _TransitionCallback = new TimedCallback(fadeTimeSpan.Value, delegate
                {
                    SwapNext();
                    _TransitionCallback = null;
                    _ActiveMusic.Volume = volume;
                });
            }
            _ActiveSoundPath = soundPath;
        }

        /// <summary>
        /// Stops the current music and plays the queued next music
        /// </summary>
        private static void SwapNext()
        {
            // If no player is queued, the active slot ends up null.
            _ActiveMusic?.Stop();
            _ActiveMusic?.Dispose();
            _ActiveMusic = _NextMusic;
            _NextMusic = null;
        }
    }
}
