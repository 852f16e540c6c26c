/*
 * Tutorial data object, found by the "HF07TutorialData" tag, that supplies tap areas and localized
 * prompts to the HF07 tutorial states. The constructor looks up three hitboxes whose names are
 * prefixed with this object's Name. The tap-area properties turn those hitboxes into global
 * rectangles each time they are read. Each text property reads a key from the object's values and
 * passes it through LanguageManager, so the current language applies at read time. Update does
 * nothing.
 */
using Core.Common.Helper;
using Core.Data;
using HeistCore.Data.Tutorial;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;
using OpenTK;
using System;
using Kraken.Core.Interfaces;

namespace HF07.Tutorials
{
    [ObjectTag("HF07TutorialData")]
    public class HF07TutorialData : TutorialDataObject
    {
        private readonly Core.Data.Hitbox _SmashDoorsHitbox;

        private readonly Core.Data.Hitbox _SmashDeskHitbox;

        private readonly Core.Data.Hitbox _DeskCoinPileHitbox;

        /// <summary>
        /// Recomputed on each access, so it follows any change to the hitbox's position.
        /// </summary>
        public Rect SmashDoorsTapArea => _SmashDoorsHitbox.GetGlobalRect();

        public Rect SmashDeskTapArea => _SmashDeskHitbox.GetGlobalRect();

        public Rect DeskCoinPileTapArea => _DeskCoinPileHitbox.GetGlobalRect();

        public string KeepSmashingText => LanguageManager.GetString(this.GetValue<string>("KeepSmashing"));

        public string DamageMeterMaxText => LanguageManager.GetString(this.GetValue<string>("DamageMeterMax"));

        public string GetDamageMeterTopText => LanguageManager.GetString(this.GetValue<string>("DamageMeterTop"));

        public string BySmashingDoorsText => LanguageManager.GetString(this.GetValue<string>("BySmashingDoors"));

        public string EasyText => LanguageManager.GetString(this.GetValue<string>("Easy"));

        public string SmashInBlueText => LanguageManager.GetString(this.GetValue<string>("SmashInBlue"));

        public string TimerInRealPlayText => LanguageManager.GetString(this.GetValue<string>("TimerInRealPlay"));

        public HF07TutorialData(ParsedPackage package)
            : base(package)
        {
            // Names are composed from this object's Name; for example, an object named X looks up
            // "X-SmashDoorsHitbox".
            _SmashDoorsHitbox = base.Get<Core.Data.Hitbox>($"{Name}-SmashDoorsHitbox");
            _SmashDeskHitbox = base.Get<Core.Data.Hitbox>($"{Name}-SmashDeskHitbox");
            _DeskCoinPileHitbox = base.Get<Core.Data.Hitbox>($"{Name}-DeskCoinPileHitbox");
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
