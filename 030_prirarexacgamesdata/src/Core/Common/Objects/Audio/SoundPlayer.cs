/*
 * Wraps one audio player for a configured sound file. Defaults for looping, volume and pitch are
 * read from the package and kept so that Reset can restore them. Play builds a fresh player on the
 * requested channel from the current settings and starts it, and the property setters forward
 * later changes to that player while it exists. Stop drops the player, after which Pause, Resume
 * and SetFade do nothing.
 */
using System;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

namespace Core.Common.Objects.Audio
{
    #region Documentation
    /// <summary>
    /// A custom object to handle audio playing as linked with the sound sources
    /// </summary>
    #endregion
    [ObjectTag("SoundPlayer")]
    public sealed class SoundPlayer : CustomObject, ISoundPlayer
    {
        private readonly string _AudioPath;
        /// <summary>
        /// The values as loaded from the package, which Reset restores.
        /// </summary>
        private bool _DefaultLooping;
        private float _DefaultVolume, _DefaultPitch;

        private IAudioPlayer _Audio = null!;

        private bool _Looping;
        public bool Looping
        {
            get => _Looping;
            set
            {
                _Looping = value;
                if(_Audio != null!)
                    _Audio.Looping = value;
            }

        }

        #region Properties
        public AudioService.Category Category { get; set; }

        private float _Volume;
        public float Volume
        {
            get => _Volume;
            set
            {
                _Volume = value;
                if(_Audio != null!)
                    _Audio.Volume = value;
            }
        }

        private float _Pitch;
        public float Pitch
        {
            get => _Pitch;
            set
            {
                _Pitch = value;
                if(_Audio != null!)
                    _Audio.Pitch = value;
            }
        }
        #endregion
        
        #region Constructors

        public SoundPlayer(ParsedPackage package) : base(package, true, false)
        {
            _AudioPath = GetValue<string>("Path");

            // A missing Loop entry means looping is on.
            if (package.TryGetValue<bool>("Loop", out bool loop))
                _DefaultLooping = Looping = loop;
            else
                _DefaultLooping = Looping = true;

            // Only a negative volume becomes 1; zero is kept, so a volume of 0 stays silent.
            if (package.TryGetValue<float>("Volume", out float volume))
                _DefaultVolume = Volume = volume < 0 ? 1 : volume;
            else
                _DefaultVolume = Volume = 1;

            // Stored in the field directly, since no player exists yet for the setter to update.
            if (package.TryGetValue<float>("Pitch", out float pitch))
                _DefaultPitch = _Pitch = pitch < 0 ? 1 : pitch;
            else
                _DefaultPitch = _Pitch = 1;

            if (package.TryGetValue<string>("Category", out string catString))
            {
                // A name the enum parse rejects is matched in lower case: "music" gives MUSIC, and
                // anything else gives EFFECT.
                if (Enum.TryParse(catString, out AudioService.Category category))
                    Category = category;
                else
                    Category = catString.ToLower() switch
                    {
                        "music" => AudioService.Category.MUSIC,
                        "effect" => AudioService.Category.EFFECT,
                        _ => AudioService.Category.EFFECT
                    };
            }
            else
                Category = AudioService.Category.EFFECT;

            // The Play entry starts playback at load time on the sound-effect channel.
            if (GetValue<bool>("Play"))
                Play(AudioService.Channels.SOUND_EFFECT);
        }

        #endregion
        
        public bool IsPlaying() => _Audio != null! && _Audio.Playing;
        
        public void Play(AudioService.Channels channel = AudioService.Channels.SOUND_EFFECT)
        {
            // Disposing the previous player first keeps one player per object.
            _Audio?.Dispose();
            _Audio = AudioService.Instance.CreateAudioPlayer(_AudioPath, true, channel);
            _Audio.Looping = _Looping;
            _Audio.Volume = Volume;
            _Audio.Pitch = Pitch;
            _Audio.Category = Category;

            _Audio.Play();
        }
        
        public void Stop()
        {
            _Audio?.Stop();
            // Clearing the reference makes IsPlaying false and turns later Pause, Resume and
            // SetFade calls into no-ops.
            _Audio = null!;
        }

        public void Pause() => _Audio?.Pause();

        public void Resume() => _Audio?.Resume();

        public void SetFade(float target, TimeSpan timeInSec) => _Audio?.SetFade(target, timeInSec);

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }
        
        public override void Dispose()
        {
            base.Dispose();
            // Only a looping sound is stopped on dispose; a one-shot sound is left to finish.
            if (_Audio != null! && _Audio.Looping)
            {
                _Audio.Stop();
                _Audio = null!;
            }
        }

        public void Reset()
        {
            // Goes through the setters, so a live player also picks up the restored defaults.
            Volume = _DefaultVolume;
            Pitch = _DefaultPitch;
            Looping = _DefaultLooping;
        }
    }
}
