/*
 * Reads Active, Visible and Label from its parsed package once, at construction. Each Config call
 * pushes those values onto an attempts bar component and then signals completion. ComponentType
 * names the interface this config serves, and HeistUIConfiguration uses that type as the key to
 * match the config to components.
 */
using System;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Attempts;
using Core.Interfaces.Heist.UI.Configure;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace HeistCore.UI.Configure.Components
{
    [ObjectTag("HFUIAttemptsBarConfig")]
    public class HFUIAttemptsBarConfig : CustomObject, IHFUIComponentConfig
    {
        //
        // Fields
        //
        private readonly bool _Active;
        private readonly bool _Visible;
        private readonly string _Label;

        /// <summary>
        ///     Create the configuration.
        /// </summary>
        public HFUIAttemptsBarConfig(ParsedPackage package)
            : base(package)
        {
            _Active = GetValue<bool>("Active");
            _Visible = GetValue<bool>("Visible");
            _Label = GetValue<string>("Label");
        }

        /// <summary>
        ///     This configuration is for IHFUIAttemptsBar.
        /// </summary>
        public Type ComponentType()
        {
            return typeof(IHFUIAttemptsBar);
        }

        public void Config(IHFUIComponent componenet, Action configurationApplied = null)
        {
            // The cast throws if the component does not implement IHFUIAttemptsBar, so callers
            // must first match it against ComponentType.
            var attemptsBar = (IHFUIAttemptsBar)componenet;

            attemptsBar.Active = _Active;
            attemptsBar.Visible = _Visible;
            attemptsBar.SetText(_Label);

            // Runs synchronously once all three values are set; a null callback is skipped.
            configurationApplied?.Invoke();
        }

        /// <summary>
        ///     Not used.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
