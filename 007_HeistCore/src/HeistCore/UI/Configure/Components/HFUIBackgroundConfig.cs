/*
 * Reads Active, Visible and Large from its parsed package at construction. On Config it applies
 * them to a background component, passing Large to SetSize, before signalling completion.
 * ComponentType returns the interface used as its lookup key.
 */
using System;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Back;
using Core.Interfaces.Heist.UI.Configure;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace HeistCore.UI.Configure.Components
{
    [ObjectTag("HFUIBackgroundConfig")]
    public class HFUIBackgroundConfig : CustomObject, IHFUIComponentConfig
    {
        //
        // Fields
        //
        private readonly bool _Active;
        private readonly bool _Visible;
        private readonly bool _Large;

        /// <summary>
        ///     Create the configuration.
        /// </summary>
        public HFUIBackgroundConfig(ParsedPackage package)
            : base(package)
        {
            _Active = GetValue<bool>("Active");
            _Visible = GetValue<bool>("Visible");
            _Large = GetValue<bool>("Large");
        }

        /// <summary>
        ///     This configuration is for IHFUIBackground.
        /// </summary>
        public Type ComponentType()
        {
            return typeof(IHFUIBackground);
        }

        public void Config(IHFUIComponent componenet, Action configurationApplied = null)
        {
            // Active and Visible go through the base interface, and only SetSize needs the cast,
            // which runs after them. A mismatched component therefore has both flags changed
            // before the cast throws.
            componenet.Active = _Active;
            componenet.Visible = _Visible;
            ((IHFUIBackground)componenet).SetSize(_Large);

            configurationApplied?.Invoke();
        }

        /// <summary>
        ///     Not used.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
