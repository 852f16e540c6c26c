using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// A UI component that is pressed: it tells its listeners of presses and releases
    /// </summary>
    public interface IUIButton : IUIComponent, INotifier<IButtonListener>
    {
    }
}
