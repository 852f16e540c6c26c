/*
 * Gives a disposable object a readable, writable Colour.
 */
using Kraken.Core.Graphics;

namespace Kraken.Core.Interfaces
{
    public interface IColourable : IDisposable
    {
        Colour Colour { set; get; }
    }
}
