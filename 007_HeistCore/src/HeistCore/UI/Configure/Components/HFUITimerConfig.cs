/*
 * Holds Active and Visible, read from its parsed package at construction, and sets them on a timer
 * component each time Config runs. The optional completion callback is then invoked. ComponentType
 * reports IHFUITimer so this config can be keyed and matched by that type.
 */
using System;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Configure;
using Core.Interfaces.Heist.UI.Timer;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace HeistCore.UI.Configure.Components
{
    [ObjectTag("HFUITimerConfig")]
    public class HFUITimerConfig : CustomObject, IHFUIComponentConfig
    {
        //
        // Fields
        //
        private readonly bool _Active;
        private readonly bool _Visible;

        /// <summary>
        ///     Create the configuration.
        /// </summary>
        public HFUITimerConfig(ParsedPackage package)
            : base(package)
        {
            _Active = GetValue<bool>("Active");
            _Visible = GetValue<bool>("Visible");
        }

        /// <summary>
        ///     This configuration is for IHFUITimer.
        /// </summary>
        public Type ComponentType()
        {
            return typeof(IHFUITimer);
        }

        public void Config(IHFUIComponent componenet, Action configurationApplied = null)
        {
            // Works on any IHFUIComponent without a cast; only the caller's type match ties it to
            // a timer.
            componenet.Active = _Active;
            componenet.Visible = _Visible;

            configurationApplied?.Invoke();
        }

        /// <summary>
        ///     Not used.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
