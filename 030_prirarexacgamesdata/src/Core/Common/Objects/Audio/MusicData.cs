using System;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;

using Core.Interfaces.Core.Audio;

namespace Core.Common.Objects.Audio
{
    #region Documentation
    /// <summary>
    /// A custom object to hold the data for a music file
    /// This is needed as we may require that when a scene change to a scene with music but __that music is the same__ do not change the channel
    /// </summary>
    #endregion
    [ObjectTag("MusicData")]
    public sealed class MusicData : CustomObject, IMusicData
    {
        #region Properties

        public string Path { get; }
        public float FadeTime { get; }
        public float StartVolume { get; }
        public float TargetVolume { get; }
        public bool Looping { get; }

        #endregion
        
        #region Constructors
        public MusicData(ParsedPackage package) : base(package, true, true)
        {
            Path = package.GetValue<string>("Path");
            FadeTime = package.TryGetValue<float>("FadeTime", out float fadeTime) ? fadeTime : 0.5f;
            StartVolume = package.TryGetValue<float>("StartVolume", out float startVolume) ? startVolume : 0f;
            TargetVolume = package.TryGetValue<float>("TargetVolume", out float targetVolume) ? targetVolume : 1f;
            Looping = !package.TryGetValue<bool>("Looping", out bool looping) || looping;
        }
        #endregion

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
