/*
 * Keeps a countdown value and shows it on a child TextPrinter. SetTimeLeft stores the TimeSpan and
 * rewrites the text, and TimeText reads that text back.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using System;

namespace CALLANIX.Modules.UI.TopBar.Components.Wheel
{
    [ObjectTag("BonusWheelTimer")]
    public class BonusWheelTimer : CustomObject
    {
        public string TimeText
        {
            get { return _Text.Text; }
        }

        public TimeSpan TimeLeft { get; private set; }

        private TextPrinter _Text;

        public BonusWheelTimer(ParsedPackage package) : base(package, true, false)
        {
            _Text = Get<TextPrinter>(Name + "-Text");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void SetTimeLeft(TimeSpan timeLeft)
        {
            TimeLeft = timeLeft;

            // The escaped colons print literally; h is the hours component only, so 25 hours 5
            // minutes shows as 1:05:00.
            _Text.Text = string.Format(@"{0:h\:mm\:ss}", TimeLeft);
        }

        public void SetEnabled(bool toEnable)
        {
            
        }
    }
}
