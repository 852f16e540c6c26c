/*
 * Declares no members of its own, only joining IUIButton, IScalable, IScaleOrigin and ISizable
 * into one type.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Components;
using Kraken.Core.Interfaces;

namespace Social.Interfaces.Objects
{
    public interface ISocialButton : IUIButton, IScalable, IScaleOrigin, ISizable
    {
    }
}
