/*
 * Receives the button when it is pressed and again when it is released.
 */
using Core.Interfaces.UI.Components;

namespace Core.Interfaces.UI.Listeners
{
    public interface IButtonListener
    {
        void OnButtonPress(IUIButton button);
        void OnButtonRelease(IUIButton button);
    }
}
