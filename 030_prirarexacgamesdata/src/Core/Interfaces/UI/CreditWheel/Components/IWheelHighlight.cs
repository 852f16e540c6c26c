/*
 * Highlight around the wheel that plays or shows in a normal or super form and tells listeners
 * when the wheel is covered.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IWheelHighlight : INameable, IDisposable, INotifier<IHighlightListener>
    {
        void PlayAnimation(bool showSuper);
        void SetHighlightVisible(bool toVisible, bool showSuper);
    }
}
