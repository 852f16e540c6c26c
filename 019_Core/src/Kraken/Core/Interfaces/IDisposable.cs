/*
 * Extends System.IDisposable with IsDisposed. Inside this namespace the bare name IDisposable
 * means this interface.
 */
namespace Kraken.Core.Interfaces
{
    public interface IDisposable : System.IDisposable
    {
        bool IsDisposed();
    }
}
