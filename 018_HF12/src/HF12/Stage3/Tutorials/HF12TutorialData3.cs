/*
 * Holds the stage three tutorial settings read from a package object tagged HF12TutorialData3.
 * Each of the four text properties reads a key stored in the package and passes it to the language
 * manager on every access. The four numeric parameters are filled from package aliases. The
 * tutorial states use these values for the hand timings and for the number of collections the
 * player must make.
 */
using HeistCore.Data.Tutorial;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

namespace HF12.Stage3.Tutorials
{
    [ObjectTag("HF12TutorialData3")]
    public class HF12TutorialData3: TutorialDataObject
    {
        public string GrabLootText => LanguageManager.GetString(GetValue<string>("GrabLoot"));
        public string CashMeterText => LanguageManager.GetString(GetValue<string>("CashMeter"));
        public string TimerText => LanguageManager.GetString(GetValue<string>("Timer"));
        public string EasyText => LanguageManager.GetString(GetValue<string>("Easy"));

        #region Parameters
        /// <summary>
        /// The alias differs from the property name, so the package key for this value is
        /// TapDuration.
        /// </summary>
        [PackageData(Alias = new[] { "TapDuration" })]
        public float TapHandTappingDuration { get; private set; }
        [PackageData(Alias = new[] { "TapHandMoveDuration" })]
        public float TapHandMoveDuration { get; private set; }
        [PackageData(Alias = new[] { "HandStoppageTime" })]
        public float HandStoppageTime { get; private set; }
        [PackageData(Alias = new[] { "CollectionsCount" })]
        public int CollectionsCount { get; private set; }
        #endregion

        public HF12TutorialData3(ParsedPackage package) : base(package)
        {
        }
    }
}
