/*
 * Shows a player level as text on a small XP icon; SetLevel writes the number into the TextPrinter
 * fetched once at construction.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using System;
using System.Globalization;

namespace CALLANIX.Modules.UI.TopBar.Components.XP.XPPlus
{
    [ObjectTag("XPIconSmall")]
    public class XPIconSmall : CustomObject
    {
        private TextPrinter _LevelText;


        public XPIconSmall(ParsedPackage package) : base(package)
        {
            _LevelText = Get<TextPrinter>();
        }

        public void SetLevel(long level)
        {
            // The invariant culture keeps the digits independent of device locale, e.g. 12 prints
            // as 12.
            _LevelText.Text = level.ToString(CultureInfo.InvariantCulture);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
