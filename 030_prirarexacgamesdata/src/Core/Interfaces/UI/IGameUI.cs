/*
 * Game UI root that can be loaded and unloaded and is visible, disposable and enableable.
 */
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Components;
using Kraken.Core.Interfaces;
using System;

namespace Core.Interfaces.UI
{
    public interface IGameUI : IVisible, Kraken.Core.Interfaces.IDisposable, IEnable
    {
        void Load();
        void UnLoad();

        /// <summary>
        /// Looks up a component by type, optionally by name as well.
        /// </summary>
        T Get<T>(string name = null) where T : IUIComponent;

        /// <summary>
        /// Applies a named configuration, with an optional callback for when it finishes.
        /// </summary>
        void ApplyConfiguration(string configId, Action onComplete = null);
    }
}
