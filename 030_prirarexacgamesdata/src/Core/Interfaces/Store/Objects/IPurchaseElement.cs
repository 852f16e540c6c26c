/*
 * Named, visible purchase element taking price, quantity text and product id, with popular and
 * sale markers.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Store.Objects
{
    public interface IPurchaseElement : IVisible, INameable
    {
        void SetPrice(string price);
        void SetQuantity(string quantityText);
        void SetProduct(string productId);
        void SetPopular();
        void SetSale();
    }
}
