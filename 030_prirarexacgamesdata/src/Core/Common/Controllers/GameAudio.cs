/*
 * Plays one looping music track at a time through AudioService, crossfading between two reserved
 * channels so that a new track can fade in while the old one fades out. ReserveMusicChannel must
 * run first, because it picks the channels that the other methods use. PlayMusic, SetVolume and
 * StopMusic share the static players and the path of the current track. A crossfade still in
 * progress is kept as a timed callback, and each of those methods calls CallFunction on it before
 * changing anything.
 */
using System;
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.Events;

namespace Core.Common.Controllers
{
    public static class GameAudio
    {
        public const float DEFAULT_LOW_THEME_VOLUME = 0.3f;
        public const float DEFAULT_THEME_VOLUME     = 1.0f;

        private static string _ActiveSoundPath  = "";
        public  static string CurrentSoundPath => _ActiveSoundPath;

        private static AudioService.Channels _MusicChannel;
        private static AudioService.Channels _NextMusicChannel;
        /// <summary>
        /// Set to the next channel at reserve time so that the first toggle in PlayMusic moves the
        /// first track onto the main music channel.
        /// </summary>
        private static AudioService.Channels _StartNextMusicOnChannel;

        private static IAudioPlayer _ActiveMusic;
        private static IAudioPlayer _NextMusic;

        /// <summary>
        /// Holds the pending swap of the new player into the active slot during a fade. It is null
        /// when no fade is pending.
        /// </summary>
        private static TimedCallback _TransitionCallback;

        public static void ReserveMusicChannel(AudioService.Channels musicChannel = AudioService.Channels.Music, AudioService.Channels nextMusicChannel = AudioService.Channels.NextMusic)
        {
            _MusicChannel                  = musicChannel;
            _NextMusicChannel              = nextMusicChannel;
            AudioService.Instance.ReserveChannel(_MusicChannel);
            AudioService.Instance.ReserveChannel(_NextMusicChannel);
            _StartNextMusicOnChannel = _NextMusicChannel;
        }

        public static void SetVolume(float volumeTarget = 0, float secondsToChangeVolume = 0.0f)
        {
            _TransitionCallback?.CallFunction();
            // Unlike PlayMusic and StopMusic, this method also cancels the timer after calling the
            // function.
            _TransitionCallback?.CancelTimer();
            _TransitionCallback = null;
            _ActiveMusic?.SetFade(volumeTarget, TimeSpan.FromSeconds(secondsToChangeVolume));
        }

        public static void PlayMusic(string soundPath, bool defaultVolume = true, bool fade = true, TimeSpan fadeTimeSpan = default)
        {
            if (fade)
            {
                // If fading is requested without a length, the fade lasts 2 seconds.
                if (default == fadeTimeSpan) fadeTimeSpan = TimeSpan.FromSeconds(2);
            }

            _TransitionCallback?.CallFunction();
            _TransitionCallback = null;

            var volume            = defaultVolume ? DEFAULT_THEME_VOLUME : DEFAULT_LOW_THEME_VOLUME;
            var activeTrackVolume = _ActiveMusic?.Volume ?? 0.0f;
            // For the same track while it is still audible, only the volume changes. A track that
            // has already faded to 0, for example by StopMusic, fails the volume test and is
            // started again.
            if (_ActiveSoundPath == soundPath && activeTrackVolume > 0)
            {
                // The tolerance is the smallest normal float, so this is in effect an exact
                // comparison.
                var matches = Math.Abs((_ActiveMusic?.Volume ?? volume) - volume) < 1.1754944e-38f;
                if (matches)
                {
                    _ActiveMusic?.SetFade(_ActiveMusic.Volume, TimeSpan.FromSeconds(0));
                    return;
                }

                _ActiveMusic?.SetFade(volume, fade ? fadeTimeSpan : TimeSpan.Zero);
                _ActiveSoundPath = soundPath;
                return;
            }

            // Alternates the channel for each new track, so the incoming and outgoing players
            // never share one.
            _StartNextMusicOnChannel = _StartNextMusicOnChannel == _MusicChannel ? _NextMusicChannel : _MusicChannel;

            if (!fade)
            {
                _ActiveMusic?.Stop();
                _ActiveMusic?.Dispose();
                _ActiveMusic = null;

                _ActiveMusic                = AudioService.Instance.CreateAudioPlayer(soundPath, true, _StartNextMusicOnChannel);
                _ActiveMusic.Looping = true;
                _ActiveMusic.Volume         = volume;
            }
            else
            {
                _ActiveMusic?.SetFade(0.0f, fadeTimeSpan);

                _NextMusic                = AudioService.Instance.CreateAudioPlayer(soundPath, true, _StartNextMusicOnChannel);
                _NextMusic.Looping = true;
                // The new track starts at 0.15 and then fades up to the target volume.
                _NextMusic.Volume         = 0.15f;
                _NextMusic.SetFade(volume, fadeTimeSpan);

                // Once the fade ends, the old player is stopped and disposed, and the new player
                // takes its place at the exact target volume.
                _TransitionCallback = new TimedCallback(fadeTimeSpan, () =>
                {
                    _ActiveMusic?.Stop();
                    _ActiveMusic?.Dispose();
                    _ActiveMusic        = _NextMusic;
                    _NextMusic          = null;
                    _TransitionCallback = null;
                    _ActiveMusic.Volume = volume;
                });
            }

            _ActiveSoundPath = soundPath;
        }

        public static void StopMusic(TimeSpan fadeTime = default)
        {
            _TransitionCallback?.CallFunction();
            _TransitionCallback = null;
            // With the default fadeTime the fade has zero length. The current path is kept.
            _ActiveMusic?.SetFade(0f, fadeTime);
        }
    }
}
