/*
 * Listener of IStoreBonzo, told when its bonzo is complete.
 */
namespace Core.Interfaces.Store.Listeners
{
    public interface IBonzoListener
    {
        void OnBonzoComplete();
    }
}
