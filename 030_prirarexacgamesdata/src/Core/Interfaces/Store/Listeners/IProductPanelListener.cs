/*
 * Product panel listener told an offer was claimed.
 */
namespace Core.Interfaces.Store.Listeners
{
    public interface IProductPanelListener
    {
        void OnOfferClaimed();
    }
}
