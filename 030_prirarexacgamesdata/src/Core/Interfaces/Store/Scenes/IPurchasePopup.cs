/*
 * Purchase popup that exposes its loading visual, its purchase element and two award visuals, coin
 * and key; it notifies both dismissed and displayed listeners.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;

namespace Core.Interfaces.Store.Scenes
{
    public interface IPurchasePopup : IPopup, INotifier<IPopupDismissedListener>,INotifier<IPopupDisplayedListener>
    {
        ILoadingVisual LoadingVisual { get; }
        IPurchaseElement PurchaseElement { get; }
        IAwardVisual CoinAward { get; }
        IAwardVisual KeyAward { get; }
    }
}
