/*
 * Visible, enable-able, named panel for a limited product. It is set with store element and
 * platform product data, can switch to a mobile layout, and is displayed and dismissed. It
 * notifies both product-select and offer-claimed listeners.
 */
using Core.Data.Server.Store;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.Listeners;
using Kraken.Core.Interfaces;
using Kraken.Core.Platform.IAP;

namespace Core.Interfaces.Store.Objects
{
    public interface ILimitedProductPanel : IVisible, INameable, IEnable,
        INotifier<IProductSelectListener>, INotifier<IProductPanelListener>
    {
        void Display();
        void SetMobileVersion();
        void SetProduct(StoreElementData elementData, ProductData productData);
        void OnDismiss();
    }
}
