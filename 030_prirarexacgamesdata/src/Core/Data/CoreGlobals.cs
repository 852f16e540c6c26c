/*
 * Shared constants: an analytics identifier string and the audio category the game uses for music.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using static Kraken.Core.UsefulThings;
using OpenTK;

namespace Core.Data
{
    public class Constants
    {
        public static string ANALYTICS_GOOGLE = "UA-00000000-0";
        /// <summary>
        /// Being const, this value is compiled into each caller.
        /// </summary>
        public const AudioService.Category MUSIC_CATEGORY = AudioService.Category.MUSIC;
    }
}
