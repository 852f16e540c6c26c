using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// A UI component that is pressed: it scales about an origin and tells its listeners of presses and releases
    /// </summary>
    public interface IUIButton : IUIComponent, IScalable, IScaleOrigin, INotifier<IButtonListener>
    {
    }
}
