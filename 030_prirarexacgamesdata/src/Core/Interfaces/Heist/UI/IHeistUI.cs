/*
 * Heist screen UI: Create builds it from a named XML scene and Destroy removes it. Get finds a
 * component by type and, if given, by name. SetConfiguration applies a configuration named by a
 * string or by an IHFUIName, with an optional callback.
 */
using Core.Interfaces.Heist.UI.Configure;
using Kraken.Core.Interfaces;
using System;

namespace Core.Interfaces.Heist.UI
{
    public interface IHeistUI : IVisible, Kraken.Core.Interfaces.IDisposable
    {
        void Create(string xmlSceneName);

        void Destroy();

        T Get<T>(string name = null) where T : IHFUIComponent;

        void SetConfiguration(string configurationName, Action configurationApplied = null);

        void SetConfiguration(IHFUIName configurationName, Action configurationApplied = null);
    }
}
