/*
 * Collects every component configuration in its package, keyed by the interface type each one
 * targets, and applies them to a batch of UI components. Components with no matching config are
 * switched off. The caller's callback fires once, either after every matched config reports done
 * or immediately if none matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Configure;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;


namespace HeistCore.UI.Configure
{
    [ObjectTag("HeistUIConfiguration")]
    public class HeistUIConfiguration : CustomObject, IHFUIConfiguration
    {
        private readonly Dictionary<Type, IHFUIComponentConfig> _ComponentConfigs = new Dictionary<Type, IHFUIComponentConfig>();

        public HeistUIConfiguration(ParsedPackage package)
            : base(package)
        {
            // Create one config component per component type
            foreach (var config in GetAll<IHFUIComponentConfig>())
            {
                var componentType = config.ComponentType();
                if (!_ComponentConfigs.ContainsKey(componentType))
                {
                    _ComponentConfigs.Add(componentType, null);
                }

                // For a duplicate type the earlier config is disposed and replaced, so two timer
                // configs leave only the second. On the first sighting of a type, the null seed
                // makes ?.Dispose a no-op.
                _ComponentConfigs[componentType]?.Dispose();
                _ComponentConfigs[componentType] = config;
            }
        }

        public void Apply(IHFUIComponent[] uiComponent, Action configurationApplied = null)
        {
            // Hide and make non-active components that lack configurations
            var toConfigure = new List<Tuple<IHFUIComponent, IHFUIComponentConfig>>();
            foreach (var component in uiComponent)
            {
                // When no key type matches, FirstOrDefault yields a default pair whose Value is
                // null. When several keys match, whichever entry enumerates first wins.
                var config = _ComponentConfigs.FirstOrDefault(s => s.Key.IsInstanceOfType(component)).Value;
                if (config != null)
                {
                    toConfigure.Add(new Tuple<IHFUIComponent, IHFUIComponentConfig>(component, config));
                    continue;
                }

                // No configuration found: make undersired
                component.Active = false;
                component.Visible = false;
            }

            // Without this early return the callback would never run, because it is invoked only
            // from inside per-config completions.
            if (toConfigure.Count == 0)
            {
                configurationApplied?.Invoke();
                return;
            }

            // Perform configurations
            var applied = toConfigure.Count;
            // Every closure captures the same applied counter. With three configs the counter goes
            // 3, 2, 1, 0, and the callback fires on the third completion.
            foreach (var item in toConfigure)
            {
                Action configDone = () =>
                {
                    // Track the number of configurations performed before invoking done
                    applied--;
                    if (applied != 0)
                    {
                        return;
                    }
                    configurationApplied?.Invoke();
                };
                item.Item2.Config(item.Item1, configDone);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
