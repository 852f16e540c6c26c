/*
 * Supplies the first stage's tutorial strings. Each property reads a key from the package and
 * looks it up in the language manager; AttemptsText also formats in the attempt count.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using System;
using HeistCore.Data.Tutorial;
using Kraken.Core.Language;

namespace HF09.Stage1.Tutorials
{
    [ObjectTag("HF09TutorialData1")]
    public class HF09TutorialData1 : TutorialDataObject
    {
        /// <summary>
        /// The localized text is used as a format string, so it must contain a {0} placeholder for
        /// the count.
        /// </summary>
        public string AttemptsText(int attempts) => string.Format(LanguageManager.GetString(GetValue<string>("AttemptsText")), attempts);
        public string GreenTapText => LanguageManager.GetString(GetValue<string>("GreenTap"));
        public string DamagedStatue => LanguageManager.GetString(GetValue<string>("DamagedStatue"));
        public string LoseCash => LanguageManager.GetString(GetValue<string>("LoseCash"));
        public string Easy => LanguageManager.GetString(GetValue<string>("Easy"));

        public HF09TutorialData1(ParsedPackage package) : base(package)
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
