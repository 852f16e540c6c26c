/*
 * Scalable, enable-able store UI element known by its Id. It shows price and quantity text, can
 * switch to a mobile layout, can be marked popular or on sale, and notifies IProductSelectListener
 * observers.
 */
using Core.Data.Server.Store;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.UI.Components;
using Kraken.Core.Interfaces;
using Kraken.Core.Platform.IAP;
namespace Core.Interfaces.Store.Objects
{
    public interface IStoreElement : IUIComponent, IEnable, IScalable, IScaleOrigin, INotifier<IProductSelectListener>
    {
        string Id { get; }

        void SetPrice(string price);
        void SetQuantity(string quantityText);
        void SetMobileVersion();
        void SetPopular();
        void SetSale();
    }
}
