/*
 * Adds tutorial text timing to heist data. The constructor reads TextBoxChangeSeconds and
 * ShowTextDuration from the package and falls back to 0.3 and 3 seconds when a key is absent.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Kraken.Core;

namespace HeistCore.Data.Tutorial
{
    public abstract class TutorialDataObject : HeistDataObject
    {
        public TimeSpan TextChangeTime
        {
            get;
            private set;
        }

        public TimeSpan WaitTextTime
        {
            get;
            set;
        }

        protected TutorialDataObject(ParsedPackage package) : base(package)
        {
            float tmpFloat;

            // TextChangeTime can only be set here, while callers may still change WaitTextTime.
            TextChangeTime = TimeSpan.FromSeconds(package.TryGetValue("TextBoxChangeSeconds", out tmpFloat) ? tmpFloat : 0.3f);
            WaitTextTime = TimeSpan.FromSeconds(package.TryGetValue("ShowTextDuration", out tmpFloat) ? tmpFloat : 3.0f);
        }
    }
}
