/*
 * Gives a disposable object a readable, writable alpha value.
 */
namespace Kraken.Core.Interfaces
{
    public interface IAlphable : IDisposable
    {
        float Alpha { set; get; }
    }
}
