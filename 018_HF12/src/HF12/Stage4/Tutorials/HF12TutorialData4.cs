/*
 * Tutorial data for the fourth stage, read from a parsed package. Each text property fetches its
 * stored key and passes it through LanguageManager on every access, and HandStoppageTime is filled
 * from the package entry of the same name.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

namespace HF12.Stage4.Tutorials
{
    [ObjectTag(nameof(HF12TutorialData4))]
    public class HF12TutorialData4 : HeistCore.Data.Tutorial.TutorialDataObject
    {
        public string CopperWillRamText => LanguageManager.GetString(GetValue<string>(nameof(CopperWillRamText)));
        public string ToGetAwayText => LanguageManager.GetString(GetValue<string>(nameof(ToGetAwayText)));
        public string WaitTillGreenText => LanguageManager.GetString(GetValue<string>(nameof(WaitTillGreenText)));
        public string TapToAccelerateText => LanguageManager.GetString(GetValue<string>(nameof(TapToAccelerateText)));
        public string KeepTappingText => LanguageManager.GetString(GetValue<string>(nameof(KeepTappingText)));
        public string WellDoneText => LanguageManager.GetString(GetValue<string>(nameof(WellDoneText)));
        public string EasyText => LanguageManager.GetString(GetValue<string>(nameof(EasyText)));
        /// <summary>
        /// The localized string is used as a format pattern with the count filling its placeholder;
        /// for example, 3 attempts replaces {0} with 3.
        /// </summary>
        public string AttemptsText(int attempts) => string.Format(LanguageManager.GetString(GetValue<string>(nameof(AttemptsText))), attempts);

        /// <summary>
        /// TS12Stage4Attempts reads this value as seconds.
        /// </summary>
        [PackageData(Alias = new string[] { nameof(HandStoppageTime) })]
        public float HandStoppageTime { get; private set; }

        public HF12TutorialData4(ParsedPackage package) : base(package) { }
    }
}
