/*
 * Base UI component: visible, disposable, enableable and named, and reacting to configuration data
 * passed as a string-keyed dictionary.
 */
using System.Collections.Generic;
using Core.Interfaces.Core.Input;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Components
{
    public interface IUIComponent : IVisible, IDisposable, IEnable, INameable
    {
        void ConfigChanged(Dictionary<string, object> data);
    }
}
