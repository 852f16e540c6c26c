/*
 * Called on a listener with the clothes item that was just collected.
 */
namespace HF10.Stage1.Interfaces
{
    public interface IClothesListener
    {
        void Collected(IClothes clothes);
    }
}
