/*
 * Abstract base for heist data objects: it reads a progress-bar duration from package data under
 * either alias and turns a progress fraction into the time left on the bar. Update does nothing.
 */
using System;
using Core;
using Core.Interfaces.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core;
using Kraken.Core.GameLogic;

namespace HeistCore.Data
{
    public abstract class HeistDataObject : CustomObject
    {
        [PackageData(Alias = new[] { "ProgressBarUpdateSeconds", "ProgressBarSeconds" })]
        private float _ProgressBarUpdateSeconds;

        //  --  Constructor --
        protected HeistDataObject(ParsedPackage package) : base(package, false, true) { }

        //  --  Public Methods --
        #region GameObject Implementation
        public override void Update(TimeSpan timeSinceLastUpdate) { }
        #endregion GameObject Implementation

        public TimeSpan ProgressBarTime(float progress)
        {
            // Time left shrinks as progress grows: with 4 seconds configured and progress 0.25, (1
            // - 0.25) * 4 gives 3 seconds.
            return TimeSpan.FromSeconds((1f - progress) * _ProgressBarUpdateSeconds);
        }

        public TimeSpan ProgressBarTime(IStagable stagable)
        {
            return ProgressBarTime(stagable.Progress);
        }
    }
}
