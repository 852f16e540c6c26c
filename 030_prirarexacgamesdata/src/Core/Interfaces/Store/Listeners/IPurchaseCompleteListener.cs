/*
 * Observer told whether a purchase succeeded.
 */
namespace Core.Interfaces.Store.Listeners
{
    public interface IPurchaseCompleteListener
    {
        void OnPurchaseComplete(bool success);
    }
}
