using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Common.UI;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Configurations;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace CALLANIX.Modules.UI {
	//The main UI component for handling UI configurations and managing Components
	//Only loads ONE scene for configuration matching (IE the TopBar or SideBar current scenes) and keeps track of all sub-scenes' components
	public sealed class GameUI : CustomObject, IGameUI {
		private readonly Dictionary<string, IUIConfig> _Configurations = new Dictionary<string, IUIConfig>();
		private readonly List<IUIComponent> _Components = new List<IUIComponent>();
		private bool _Enabled = true;
		private IUIConfig _CurrentConfig;
		private List<Scene> _LoadedScenes = new List<Scene>();
		
		public void SetEnabled(bool toEnable) {
			_Enabled = toEnable;
		}
		
		public GameUI() : base(true, false) {
			
		}

		public override void Update(TimeSpan timeSinceLastUpdate) {
			
		}

		public void Load() {
			//Constructs necessary assets
			UIScene uiTopBar = new UIScene("TopBar") {
				Visible = true
			};
			
			//If the scene is already loaded, don't add it
			if (_LoadedScenes.Contains(uiTopBar)) {
				return;
			}
			
			_LoadedScenes.Add(uiTopBar);

			//Parse the components and configurations ready for use
			_Components.AddRange(uiTopBar.GetAll<IUIComponent>());
			foreach (KeyValuePair<string, IUIConfig> config in uiTopBar.GetAll<IUIConfig>().ToDictionary(s => s.Name)) {
				_Configurations.Add(config.Key, config.Value);
			}
		}
		
		public void UnLoad() {
		}
		
		public T Get<T>(string name = null) where T : IUIComponent {
			try {
				foreach (Scene scene in _LoadedScenes) {
					T comp = scene.Get<T>(name);
					if (comp != null) {
						return comp;
					}
				}

				return default(T);
			} catch (Exception) {
				return default(T);
			}
		}

		public void ApplyConfiguration(string configId, Action onComplete = null) {
			if (!_Configurations.ContainsKey(configId)) {
				onComplete?.Invoke();
				return;
			}

			_CurrentConfig = _Configurations[configId];
			_CurrentConfig.Apply(_Components, _Enabled, onComplete);
		}
	}
}
