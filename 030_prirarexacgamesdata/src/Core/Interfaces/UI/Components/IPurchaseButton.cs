/*
 * UI button that notifies button listeners and shows a price given as a string.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.Components
{
    public interface IPurchaseButton : IUIButton, INotifier<IButtonListener>
    {
        void SetPrice(string priceText);
    }
}
