/*
 * Holds the settings for the stage-two tutorial. Message strings are resolved once, at
 * construction, from language keys stored in the package. The tap count and timing values are kept
 * in seconds and exposed as TimeSpan properties for the tutorial states to read.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

namespace HF11.Stage2.Tutorial
{
    [ObjectTag("HF11TutorialData2")]
    public class HF11TutorialData2 : CustomObject
    {
        /// <summary>
        /// The aliases name the package values behind these members.
        /// </summary>
        [PackageData(Alias = new[] { "AcceleratorTapsRequired" })]
        public int TapsRequired { get; private set; }
        public string TapAcceleratorText { get; private set; }
        public string OnGreenText { get; private set; }
        public string WellDoneText { get; private set; }
        public string CompleteAllGearsText { get; private set; }
        public string AgainstTimerText { get; private set; }
        public string CashLoss { get; private set; }
        [PackageData(Alias = new[] { "TextBoxChangeSeconds" })]
        private readonly float _TextBoxChangeSeconds;
        [PackageData(Alias = new[] { "ShowTextSeconds" })]
        private float _ShowTextSeconds;
        [PackageData(Alias = new[] { "HandDisappearTime" })]
        private float _HandDisappearTime;

        public TimeSpan TextBoxChangeTime => TimeSpan.FromSeconds(_TextBoxChangeSeconds);
        public TimeSpan ShowTextDuration => TimeSpan.FromSeconds(_ShowTextSeconds);
        public TimeSpan HandDisappearTime => TimeSpan.FromSeconds(_HandDisappearTime);

        public HF11TutorialData2(ParsedPackage package) : base(package)
        {
            // Each property stores the string returned here, not its key, so it is looked up only
            // once.
            TapAcceleratorText = LanguageManager.GetString(GetValue<string>("TapAcceleratorTextKey"));
            OnGreenText = LanguageManager.GetString(GetValue<string>("OnGreenTextKey"));
            WellDoneText = LanguageManager.GetString(GetValue<string>("WellDoneTextKey"));
            CompleteAllGearsText = LanguageManager.GetString(GetValue<string>("CompleteAllGearsTextKey"));
            AgainstTimerText = LanguageManager.GetString(GetValue<string>("AgainstTimerTextKey"));
            // Unlike the others, this key comes from a package value named "CashLoss", without the
            // "Key" suffix.
            CashLoss = LanguageManager.GetString(GetValue<string>("CashLoss"));
        }

        /// <summary>
        /// This object holds data only and does nothing per frame.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
