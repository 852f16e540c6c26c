/*
 * Receives notice when the shopkeeper becomes alert or is distracted.
 */
namespace HF10.Stage1.Interfaces
{
    public interface IShopKeeperListener
    {
        void OnAlert();
        void OnDistracted();
    }
}
