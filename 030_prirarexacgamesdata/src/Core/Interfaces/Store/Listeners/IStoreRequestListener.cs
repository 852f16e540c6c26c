/*
 * Observer told the store was requested.
 */
namespace Core.Interfaces.Store.Listeners
{
    public interface IStoreRequestListener
    {
        void OnStoreRequested();
    }
}
