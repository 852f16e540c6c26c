/*
 * Displays a building's bet multiplier as badge text. The constructor looks up a background sprite
 * named after the object, the first text printer, a colour format string from the package and a
 * localized prefix, and SetMultiplier then formats the value in two stages.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Language;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("BuildingBetMultiplier")]
    public sealed class BuildingBetMultiplierBadge : CustomObject
    {
        private readonly TextPrinter _Text;
        private readonly Sprite _Background;
        private readonly string _BetText;
        private readonly string _ColourFormatString;

        public BuildingBetMultiplierBadge(ParsedPackage package) : base(package, true)
        {
            _Background = Get<Sprite>($"{Name}-Background");
            _Text = Get<TextPrinter>(null);

            _ColourFormatString = GetValue<string>("BaseTextString");
            _BetText = LanguageManager.GetString("BuildingBetMultiplierBadgePrefix");
        }

        public void SetMultiplier(long multiplier)
        {
            // The multiplier fills the prefix's placeholder, and the resulting phrase becomes
            // argument {0} of the colour format string.
            var text = string.Format(_BetText, multiplier);

            _Text.Text = string.Format(_ColourFormatString, text);
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
