/*
 * Plays an ordered list of tracks one at a time, crossfading between two reserved audio channels.
 * The constructor sorts the child sound players by track number, reserves the channels and may
 * start the first track. Each PlayNext fades the current track out while the next fades in on the
 * other channel. Reset rewinds to the first track.
 */
using System;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using HF12.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;

namespace HF12.Stage1.Objects
{
    [ObjectTag("HF12MusicCollection")]
    public class HF12MusicCollection : CustomObject, IMusicCollection, IResettable
    {
        private const float DEFAULT_FADE = 2f;

        private readonly ISoundPlayer[] _Sounds;
        private ISoundPlayer _CurrentSound;
        private int _SoundIndex;
        private AudioService.Channels _MusicChannel;
        private AudioService.Channels _NextMusicChannel;
        private AudioService.Channels _StartNextMusicOnChannel;

        [PackageData(Alias = new[] { "FadeTime" })]             private readonly float _FadeTime;
        [PackageData(Alias = new[] { "PlayOnCreation" })]       private readonly bool _PlayOnCreation;

        public HF12MusicCollection(ParsedPackage package) : base(package, true, false)
        {
            _Sounds = GetAll<ISoundPlayer>().ToArray();
            // Sorts by the number after "<Name>-Track-", so Track-2 precedes Track-10; a name
            // without that pattern makes int.Parse throw.
            _Sounds = _Sounds.OrderBy(s => int.Parse(s.Name.Replace(Name + "-Track-", ""))).ToArray();

            // A missing or non-positive fade time falls back to two seconds.
            if (_FadeTime <= 0)
                _FadeTime = DEFAULT_FADE;

            ReserveMusicChannels();

            if (_PlayOnCreation)
                PlayNext();
        }

        private void ReserveMusicChannels(AudioService.Channels musicChannel = AudioService.Channels.Music2, AudioService.Channels nextMusicChannel = AudioService.Channels.Music3)
        {
            _MusicChannel = musicChannel;
            _NextMusicChannel = nextMusicChannel;
            AudioService.Instance.ReserveChannel(_MusicChannel);
            AudioService.Instance.ReserveChannel(_NextMusicChannel);

            // Starting on the second channel makes the first PlayNext flip to the first one,
            // Music2 by default.
            _StartNextMusicOnChannel = _NextMusicChannel;
        }

        public void PlayNext()
        {
            // Past the last track this only logs, and the current track keeps playing.
            if (_SoundIndex >= _Sounds.Length)
            {
                Logger.Log(Logger.LogType.NOTICE, $"{Name} cannot play a track because all songs have been played");
                return;
            }

            // Alternating keeps the outgoing and incoming tracks on separate channels during the
            // fade: Music2, Music3, Music2 and so on.
            _StartNextMusicOnChannel = _StartNextMusicOnChannel == _MusicChannel ? _NextMusicChannel : _MusicChannel;

            _CurrentSound?.SetFade(0, TimeSpan.FromSeconds(_FadeTime));
            _CurrentSound = _Sounds[_SoundIndex];
            _CurrentSound.SetFade(1, TimeSpan.FromSeconds(_FadeTime));
            _CurrentSound.Play(_StartNextMusicOnChannel);
            _SoundIndex++;
        }

        public void StopMusic()
        {
            // Only fades out and keeps the index, so a later PlayNext continues with the following
            // track.
            _CurrentSound?.SetFade(0, TimeSpan.FromSeconds(_FadeTime));
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _CurrentSound?.Stop();
        }


        public void Reset()
        {
            _SoundIndex = 0;
            // Each player must implement IResettable or the cast throws; the channel toggle is not
            // reset, so the first track may restart on either channel.
            foreach (var sound in _Sounds)
            {
                ((IResettable)sound).Reset();
            }
            PlayNext();
        }
    }
}
