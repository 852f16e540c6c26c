/*
 * Named configuration applied to an array of heist UI components, with an optional callback for
 * when it has been applied.
 */
using Kraken.Core.Interfaces;
using System;

namespace Core.Interfaces.Heist.UI.Configure
{
    public interface IHFUIConfiguration : INameable
    {
        void Apply(IHFUIComponent[] uiComponents, Action configurationApplied = null);
    }
}
