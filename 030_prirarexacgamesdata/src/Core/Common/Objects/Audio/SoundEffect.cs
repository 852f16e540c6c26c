/*
 * Holds a sound effect's path and playback settings read from a package, and creates an audio
 * player on the sound-effect channel when Play is called. Settings changed through the properties
 * are pushed to the current player if one exists; otherwise they only take effect at the next
 * Play.
 */
using System;

using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

using Core.Interfaces.Core.Audio;

namespace Core.Common.Objects.Audio
{
    #region Documentation
    /// <summary>
    /// A custom object to hold the data for a sound effect
    /// </summary>
    #endregion
    [ObjectTag("Sound")]
    public sealed class SoundEffect : CustomObject, ISoundEffect
    {
        private readonly string _AudioPath;
        private bool _Looping;
        private float _Volume;

        /// <summary>
        /// Null until Play runs and null again after Stop; IsPlaying and the property setters check
        /// for that.
        /// </summary>
        private IAudioPlayer _Audio = null!;

        public bool Looping
        {
            get => _Looping;
            set
            {
                _Looping = value;
                if (_Audio != null!)
                    _Audio.Looping = value;
            }
        }

        public AudioService.Category Category { get; set; }
        
        public float Volume
        {
            get => _Volume;
            set
            {
                _Volume = value;
                if (_Audio == null!)
                    return;
                _Audio.Volume = value;
            }
        }

        public float Pitch { get; set; }
        
        #region Constructors

        public SoundEffect(ParsedPackage package) : base(package, true, false)
        {
            _AudioPath = GetValue<string>("Path");
            bool loop = GetValue<bool>("Play");

            _Looping = GetValue<bool>("Loop");
            
            // Goes through the setter, but no player exists yet, so it only stores the value. A
            // value of 0 or less becomes 1, and Pitch follows the same rule.
            Volume = GetValue<float>("Volume");
            if (Volume <= 0)
                Volume = 1;
            
            Pitch = GetValue<float>("Pitch");
            if (Pitch <= 0)
                Pitch = 1;


            if (package.TryGetValue<string>("Category", out string catString))
            {
                // Enum.TryParse is case-sensitive by default, so a name it rejects falls back to a
                // lower-case match: "Music" maps to MUSIC, and any unknown text maps to EFFECT.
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

            if (loop)
                Play();
        }
        #endregion

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void Play()
        {
            // Any earlier player is disposed before the new one replaces it, so repeated calls
            // keep a single player.
            _Audio?.Dispose();
            _Audio = AudioService.Instance.CreateAudioPlayer(_AudioPath, true, AudioService.Channels.SOUND_EFFECT);
            _Audio.Looping = _Looping;
            _Audio.Volume = Volume;
            _Audio.Pitch = Pitch;
            _Audio.Category = Category;
        }

        public bool IsPlaying() => _Audio != null! && _Audio.Playing;

        public void Stop()
        {
            _Audio?.Stop();
            _Audio = null!;
        }
        
        public override void Dispose()
        {
            base.Dispose();
            // Only a looping player is stopped here; a one-shot player is left to run out.
            if(_Audio != null! && _Audio.Looping)
                _Audio.Stop();
        }
    }
}
