/*
 * Serves the stage 2 tutorial texts from a data package. Each property reads its key's value and
 * passes it through LanguageManager on every access, so the current language is used each time it
 * is read.
 */
using System;
using HeistCore.Data.Tutorial;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

namespace HF09.Stage2.Tutorials
{
    [ObjectTag("HF09TutorialData2")]
    public class HF09TutorialData2 : TutorialDataObject
    {
        /// <summary>
        /// The package value is passed to LanguageManager.GetString rather than shown directly.
        /// Changing a key here changes which package entry is looked up.
        /// </summary>
        public string PowerMeterText { get { return LanguageManager.GetString(GetValue<string>("PowerMeter")); } }

        public string PowerMeterToTopText { get { return LanguageManager.GetString(GetValue<string>("PowerMeterToTop")); } }

        public string PowerMeterAtMax { get { return LanguageManager.GetString(GetValue<string>("PowerMeterAtMax")); } }

        public string ToDetatchStatueText { get { return LanguageManager.GetString(GetValue<string>("DetatchStatue")); } }

        public string ByTappingScreenText { get { return LanguageManager.GetString(GetValue<string>("ByTappingScreen")); } }

        public string KeepTapping  { get { return LanguageManager.GetString(GetValue<string>("KeepTapping")); } }

        public string RadarTimer { get { return LanguageManager.GetString(GetValue<string>("RadarTimer")); } }

        public string RadarExpire { get { return LanguageManager.GetString(GetValue<string>("RadarExpire")); } }

        public string EasyText { get { return LanguageManager.GetString(GetValue<string>("Easy")); } }

        public HF09TutorialData2(ParsedPackage package) : base(package)
        {}

        /// <summary>
        /// Has no per-frame behaviour, because it only serves text.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        { }
    }
}
