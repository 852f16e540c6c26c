#region

using HeistCore.Data.Tutorial;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

#endregion

namespace HF12.Stage1.Tutorials
{
    /// <summary>
    /// Each text property reads its key from the package and passes it to LanguageManager on every
    /// access; nothing is cached here. The timing and count values are filled from package entries
    /// named by their PackageData aliases. The tap duration's entry is "TapDuration", not the
    /// property name.
    /// </summary>
    [ObjectTag("HF12TutorialData1")]
    public sealed class HF12TutorialData1 : TutorialDataObject
    {
        /// <summary>
        /// Text of the collect tutorial state
        /// </summary>
        public string GrabLootText { get { return LanguageManager.GetString(GetValue<string>("GrabLoot")); } }

        /// <summary>
        /// Text of the cash meter tutorial state
        /// </summary>
        public string CashMeterText { get { return LanguageManager.GetString(GetValue<string>("CashMeter")); } }

        /// <summary>
        /// Text of the easy to use tutorial state
        /// </summary>
        public string EasyText { get { return LanguageManager.GetString(GetValue<string>("Easy")); } }

        /// <summary>
        /// Duration between each tap hand tap
        /// </summary>
        [PackageData(Alias = new[] { "TapDuration" })]
        public float TapHandTappingDuration { get; private set; }

        /// <summary>
        /// Time taken to move from one collectible to another
        /// </summary>
        [PackageData(Alias = new[] { "TapHandMoveDuration" })]
        public float TapHandMoveDuration { get; private set; }

        /// <summary>
        /// Stoppage time after the text has been hidden
        /// </summary>
        [PackageData(Alias = new[] { "HandStoppageTime" })]
        public float HandStoppageTime { get; private set; }

        /// <summary>
        /// Total collections required for the state
        /// </summary>
        [PackageData(Alias = new[] { "CollectionsCount" })]
        public int CollectionsCount { get; private set; }

        /// <summary>
        /// Every value comes from the parsed package handed to the base constructor.
        /// </summary>
        public HF12TutorialData1(ParsedPackage package)
            : base(package)
        {
        }
    }
}
