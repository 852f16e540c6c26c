/*
 * Holds the stage-one tutorial's tuning values, read from a parsed package: the wheel tap count,
 * the hand timings and the localized prompt texts. Each text property stores a language key in the
 * package and looks it up through LanguageManager on every read, so a language change shows on the
 * next read. Timings stored as seconds become TimeSpan values.
 */
using System;
using HeistCore.Data.Tutorial;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

namespace HF11.Stage1.Tutorial
{
    #region PackageObject


    [ObjectTag("HF11TutorialData1")]
    public class HF11TutorialData1 : TutorialDataObject
    {
        #region Fields

        [PackageData(Alias = new[] { "HandDisappearTime" })]
        private float _HandDisappearTime;

        #endregion

        #region Constructor

        public HF11TutorialData1(ParsedPackage package) : base(package)
        {
            // PointHandTime is converted once here, while HandDisappearTime is converted from its
            // field on every read. For example, a stored 1.5 gives 1.5 seconds.
            PointHandTime = TimeSpan.FromSeconds(GetValue<float>("PointHandTime"));
        }

        #endregion

        #region Data Fields

        public string PutWheelOnText => LanguageManager.GetString(GetValue<string>("PutWheelOnKey"));

        /// <summary>
        /// Used by the wheel lesson as the wheel's MaxStage.
        /// </summary>
        [PackageData]
        public int WheelTaps { get; private set; }
		
        public string ProgressMax => LanguageManager.GetString(GetValue<string>("ProgressAtMax"));

        public TimeSpan PointHandTime { get; private set; }

        public TimeSpan HandDisappearTime => TimeSpan.FromSeconds(_HandDisappearTime);

        public string FitAllWheelsText => LanguageManager.GetString(GetValue<string>("FitAllWheels"));

        public string EasyText => LanguageManager.GetString(GetValue<string>("Easy"));

        #endregion

        #region TutorialDataObject

        public override void Update(TimeSpan timeSinceLastUpdate)
        { }

        #endregion
    }

    #endregion
}
