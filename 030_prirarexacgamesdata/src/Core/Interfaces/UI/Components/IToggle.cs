/*
 * Toggle component that can be set active or flipped, and notifies IToggleListener with the toggle
 * and its state.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.Components
{
    public interface IToggle : IUIComponent, INotifier<IToggleListener>
    {
        void SetActive(bool toActive);
        void Toggle();
    }
}
