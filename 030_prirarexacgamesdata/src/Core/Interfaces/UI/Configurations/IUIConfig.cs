/*
 * Named, disposable set of UI settings applied to a list of components, calling onComplete when
 * done; it names Kraken's IDisposable explicitly.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.UI.Components;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Configurations
{
    public interface IUIConfig : INameable, Kraken.Core.Interfaces.IDisposable
    {
        void Apply(List<IUIComponent> components, bool sceneEnabled, Action onComplete);
    }
}
