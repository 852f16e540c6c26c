/*
 * Maps UI components to per-component settings read from a package. UIConfig gathers every nested
 * UIComponentConfig into a dictionary keyed by ObjectName. Its Apply walks a component list: each
 * matched component goes to its UIComponentConfig, and unmatched ones are hidden and disabled
 * unless IgnoreUnspecified is set. UIComponentConfig stamps the owning UIConfig's Name into its
 * extra data as ConfigID, then pushes visibility, enablement and that data to the component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Configurations;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace CALLANIX.Modules.UI.Configurations {
	[ObjectTag("UIConfig")]
	public sealed class UIConfig : CustomObject, IUIConfig{
		private readonly bool _IgnoreUnspecified;
		//THe dictionary to organise all the objects that should be configured for quick lookup (just on config name - make sure names are unique when these are being setup if you want to really use that)
		private readonly Dictionary<string, IUIComponentConfig> _ObjectConfigurations;
		
		public UIConfig(ParsedPackage package) : base(package, true, true) {
			List<IUIComponentConfig> configs = GetAll<IUIComponentConfig>();
			Dictionary<string, IUIComponentConfig> keyValuePairs = new Dictionary<string, IUIComponentConfig>();
			foreach (IUIComponentConfig config in configs) {
				// Dictionary.Add throws on a duplicate ObjectName, so two component configs with
				// the same name make construction fail.
				keyValuePairs.Add(config.ObjectName, config);
 			}

			_ObjectConfigurations = keyValuePairs;
			
			// When the package has no IgnoreUnspecified value, the field keeps its default of
			// false, so unmatched components get hidden.
			if(TryGetValue("IgnoreUnspecified", out bool ignoreUnspec)) {
				_IgnoreUnspecified = ignoreUnspec;
			}
		}
		
		public override void Update(TimeSpan timeSinceLastUpdate) {

		}

		public void Apply(List<IUIComponent> components, bool sceneEnabled, Action onComplete) {
			foreach (IUIComponent component in components) {
				if (_ObjectConfigurations.ContainsKey(component.Name)) {
					_ObjectConfigurations[component.Name].Apply(Name, component, sceneEnabled);
				} else if (!_IgnoreUnspecified) {
					component.Visible = false;
					component.SetEnabled(false);
				}
			}

			// Called synchronously once every component has been handled, including when the list
			// is empty.
			onComplete?.Invoke();
		}
	}

	//Instanced/created dynamically (1 for each object probably)
	[ObjectTag("UIComponentConfig")]
	public sealed class UIComponentConfig : CustomObject, IUIComponentConfig {
		public string ObjectName {
			get;
		}

		private readonly bool _Visible;
		private readonly bool _Enabled;
		private readonly Dictionary<string, object> _AdditionalData;
		
		public UIComponentConfig(ParsedPackage package) : base(package, true, true) {
			ObjectName = GetValue<string>("ObjectName");
		
			//Basic Constructions
			_Visible = GetValue<bool>("Visible");
			_Enabled = GetValue<bool>("Enabled");

			_AdditionalData = ((List<Tuple<string, object>>)package.Values).ToDictionary(s => s.Item1, a => a.Item2);
		}
		
		public override void Update(TimeSpan timeSinceLastUpdate) {

		}

		public void Apply(string configId, IUIComponent component, bool sceneEnabled) {
			const string configKey = "ConfigID";
			if (_AdditionalData.ContainsKey(configKey)) {
				// The same dictionary instance is reused on every call, so ConfigID always holds
				// the name from the latest Apply.
				_AdditionalData[configKey] = configId;
			} else {
				_AdditionalData.Add(configKey, configId);
			}
			
			component.Visible = _Visible;
			// A component ends up enabled only when both its config and the scene allow it; e.g.
			// Enabled true with sceneEnabled false disables it.
			component.SetEnabled(_Enabled && sceneEnabled);
			component.ConfigChanged(_AdditionalData);
		}
	}
}
