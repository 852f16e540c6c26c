/*
 * Disposable object with a rotation property and a Rotate method that takes a float.
 */
namespace Kraken.Core.Interfaces
{
    public interface IRotatable : IDisposable
    {
        float Rotation { get; set; }

        void Rotate(float rotation);
    }
}
