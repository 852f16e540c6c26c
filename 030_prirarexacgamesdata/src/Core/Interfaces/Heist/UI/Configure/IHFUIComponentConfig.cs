/*
 * Disposable config for one component: it reports which component type it targets, then applies
 * itself with an optional callback.
 */
using System;

namespace Core.Interfaces.Heist.UI.Configure
{
    public interface IHFUIComponentConfig : IDisposable
    {
        Type ComponentType();

        void Config(IHFUIComponent componenet, Action confiurationApplied = null);
    }
}
