/*
 * Store popup contract: a popup that notifies both dismissal and display listeners and exposes
 * paired coin and key tabs and pages, a loading visual, a close button and a limited-product
 * panel.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;

namespace Core.Interfaces.Store.Scenes
{
    public interface IStorePopup : IPopup, INotifier<IPopupDismissedListener>,
        INotifier<IPopupDisplayedListener>
    {
        /// <summary>
        /// The mediator is handed in through this call rather than through a property.
        /// </summary>
        void SetMediator(IMediator mediator);

        ITab CoinTab { get; }
        ITab KeyTab { get; }

        ILoadingVisual LoadingVisual { get; }

        IStorePage CoinPage { get; }
        IStorePage KeyPage { get; }

        IUIButton CloseButton { get; }
        ILimitedProductPanel LimitedProductPanel { get; }
    }
}
