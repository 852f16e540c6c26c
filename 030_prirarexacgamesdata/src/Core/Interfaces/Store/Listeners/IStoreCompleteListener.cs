/*
 * Observer told the store has completed.
 */
namespace Core.Interfaces.Store.Listeners
{
    public interface IStoreCompleteListener
    {
        void OnStoreComplete();
    }
}
