using System;
using System.Linq;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Heist.UI.Configure;
using HeistCore.Interfaces.UI;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;

namespace HeistCore.UI
{
	/// <summary>
	/// This base section of the UI is universal for all heists - it can hold UI titles, skip buttons and all sorts of 
	/// other useful bits and pieces.
	/// Spawn a <see cref="HeistCore.Interfaces.UI.HFUIScene"/> object and load a collection of <seealso cref="Core.Interfaces.Heist.UI.IHFUIComponent"/> items into the UI.  Call
	/// <see cref="Destroy"/> once the scene is no longer needed to clean up the UI.
	/// </summary>
    public sealed class HFUICore : GameObject, IHeistUI
    {
        private HFUIScene _Scene;
        private IHFUIComponent[] _Components;
        private IHFUIConfiguration[] _ComponentConfigs;

        public override bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;

                if (_Scene == null)
                {
                    return;
                }

                _Scene.Visible = value;
            }
        }
        
        public HFUICore() : base(true, true)
        {
        }
        
        public void Create(string xmlSceneName)
        {
            _Scene = new HFUIScene(xmlSceneName){Visible=true};
            _Components = _Scene.GetObjectsFromScene<GameObject>()
                                .OfType<IHFUIComponent>()
                                .ToArray();

            _ComponentConfigs = _Scene.GetObjectsFromScene<GameObject>()
                                     .OfType<IHFUIConfiguration>()
                                     .ToArray();
        }
        
        public void Destroy()
        {
            _Scene?.Dispose();
            _Scene = null;
        }
        
        public override void Update(TimeSpan timeSinceLastUpdate) { }
        
        public T Get<T>(string name=null) where T : IHFUIComponent
        {
            return _Scene.GetObjectsFromScene<GameObject>()
                              .OfType<T>()
                              .First(c => name == null || c.Name.Equals(name));
        }

        public void SetConfiguration(string configurationName, Action configurationApplied=null)
        {
            _ComponentConfigs.First(s => configurationName.Equals(s.Name))
                             .Apply(_Components.ToArray(), configurationApplied);
        }

        public void SetConfiguration(IHFUIName configurationName, Action configurationApplied=null)
        {
            SetConfiguration(configurationName.Name, configurationApplied);
        }

    }
}
