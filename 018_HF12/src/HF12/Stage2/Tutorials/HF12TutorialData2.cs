/*
 * Exposes stage-two tutorial settings read from a parsed package. Each text property looks up a
 * key in the package and passes the stored value through the language manager, so the translated
 * string is fetched again on every read. The three float settings are filled from package data.
 */
using HeistCore.Data.Tutorial;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

namespace HF12.Stage2.Tutorials
{
    [ObjectTag("HF12TutorialData2")]
    public class HF12TutorialData2 : TutorialDataObject
    {
        public string TurnDialUntilGreenText { get { return LanguageManager.GetString(GetValue<string>("TurnDialUntilGreen")); } }
        public string HoldDialText { get { return LanguageManager.GetString(GetValue<string>("HoldDial")); } }
        public string WellDoneText { get { return LanguageManager.GetString(GetValue<string>("WellDone")); } }
        /// <summary>
        /// The property name and the key differ here and in DialPastGreenText; the package must
        /// contain the key string ("DialResets", "PastGreen").
        /// </summary>
        public string RealPlayDialText { get { return LanguageManager.GetString(GetValue<string>("DialResets")); } }
        public string DialPastGreenText { get { return LanguageManager.GetString(GetValue<string>("PastGreen")); } }
        public string FillToOpenSafeText { get { return LanguageManager.GetString(GetValue<string>("FillToOpenSafe")); } }
        public string EasyText { get { return LanguageManager.GetString(GetValue<string>("Easy")); } }

        [PackageData] public float AutoRotateSeconds { get; set; }
        [PackageData] public float AutoRotateDelaySeconds { get; set; }
        [PackageData] public float ShowDialErrorSeconds { get; set; }

        public HF12TutorialData2(ParsedPackage package) : base(package)
        {
        }
    }
}
