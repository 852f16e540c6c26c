/*
 * Observer given the id of the product that was selected.
 */
namespace Core.Interfaces.Store.Listeners
{
    public interface IProductSelectListener
    {
        void OnProductSelected(string id);
    }
}
