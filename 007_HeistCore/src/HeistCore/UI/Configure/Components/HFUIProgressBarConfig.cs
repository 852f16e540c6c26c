/*
 * Reads Active, Visible and Label from its parsed package once, at construction. Config sets those
 * values on a progress bar component and then reports completion. ComponentType returns
 * IHFUIProgressBar, which is the key HeistUIConfiguration uses to pair this config with matching
 * components.
 */
using System;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Configure;
using Core.Interfaces.Heist.UI.ProgressBar;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace HeistCore.UI.Configure.Components
{
    [ObjectTag("HFUIProgressBarConfig")]
    public class HFUIProgressBarConfig : CustomObject, IHFUIComponentConfig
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
        public HFUIProgressBarConfig(ParsedPackage package)
            : base(package)
        {
            _Active = GetValue<bool>("Active");
            _Visible = GetValue<bool>("Visible");
            _Label = GetValue<string>("Label");
        }

        /// <summary>
        ///     This configuration is for IHFUIProgressBar.
        /// </summary>
        public Type ComponentType()
        {
            return typeof(IHFUIProgressBar);
        }

        public void Config(IHFUIComponent componenet, Action configurationApplied = null)
        {
            // The cast is needed for SetText and throws for a component that is not an
            // IHFUIProgressBar, before any value is changed.
            var attemptsBar = (IHFUIProgressBar)componenet;

            attemptsBar.Active = _Active;
            attemptsBar.Visible = _Visible;
            attemptsBar.SetText(_Label);

            // Completion is reported synchronously, after the label is set; a null callback is
            // ignored.
            configurationApplied?.Invoke();
        }

        /// <summary>
        ///     Not used.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
