/*
 * Disposable factory called with a long value, a position and a z value.
 */
using OpenTK;

namespace HeistCore.Interfaces.WinDisplay
{
    public interface IValueCreator : System.IDisposable
    {
        void Create(long value, Vector2 position, int z);
    }
}
