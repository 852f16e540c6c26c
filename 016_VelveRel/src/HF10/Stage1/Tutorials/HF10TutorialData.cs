/*
 * Tutorial data object read from a package. Each text property looks up a key in the package and
 * passes the result through LanguageManager on every read, so no text is cached.
 * ClothesTapDuration and HandTravelTime are read once in the constructor. The two private floats
 * are filled through PackageData aliases and exposed as TimeSpans built from seconds. Update does
 * nothing, so the object only holds data.
 */
using System;
using HeistCore.Data.Tutorial;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;

namespace HF10.Stage1.Tutorials
{
    /// <summary>
    /// The tag is the name that the tutorial states pass to Get when they fetch this object from
    /// the tutorial scene.
    /// </summary>
    [ObjectTagAttribute("HF10TutorialData")]
    public sealed class HF10TutorialData
        : TutorialDataObject
    {
        public string GrabClothesText
        {
            // Two steps on each read: fetch the stored key, then localise it.
            get {return LanguageManager.GetString(GetValue<string>("GrabClothes")); }
        }

        public string EasyText
        {
            get { return LanguageManager.GetString(GetValue<string>("Easy")); }
        }

        public string WaitTilLeavesText
        {
            get { return LanguageManager.GetString(GetValue<string>("WaitTilLeaves")); }
        }

        public string TimerInRealPlayText
        {
            get { return LanguageManager.GetString(GetValue<string>("TimerInRealPlay")); }
        }

        public string TapCollectClothesText
        {
            get { return LanguageManager.GetString(GetValue<string>("TapCollectClothes")); }
        }

        public string ShopKeeperLeftText
        {
            get { return LanguageManager.GetString(GetValue<string>("ShopKeeperLeft")); }
        }

        public string DontGetCaughtText
        {
            get { return LanguageManager.GetString(GetValue<string>("DontGetCaught")); }
        }

        public float ClothesTapDuration { get; private set; }
        public float HandTravelTime { get; private set; }

        /// <summary>
        /// Filled through the PackageData alias, not by the constructor, which never assigns it.
        /// </summary>
        [PackageData(Alias = new[] { "PointHandSeconds" })]
        private float _PointHandSeconds;

        public TimeSpan PointHandDuration
        {
            // Converted on each read; a stored 1.5 gives a TimeSpan of 1.5 seconds.
            get { return TimeSpan.FromSeconds(_PointHandSeconds); }
        }

        [PackageData(Alias = new[] { "CaughtTextDuration" })]
        private float _CaughtTextDuration;

        public TimeSpan CaughtTextDuration
        {
            get { return TimeSpan.FromSeconds(_CaughtTextDuration); }
        }

        /// <summary>
        /// The base constructor runs first, so the package is in place before GetValue reads the
        /// two floats.
        /// </summary>
        public HF10TutorialData(ParsedPackage package):base(package)
        {
            ClothesTapDuration = GetValue<float>("ClothesTapDuration");
            HandTravelTime = GetValue<float>("HandTravelTime");
        }

        /// <summary>
        /// Empty update, since this object has no state that changes over time.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate){}
    }
}
