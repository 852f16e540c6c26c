/*
 * Gives a disposable object a readable, writable name.
 */
namespace Kraken.Core.Interfaces
{
    public interface INameable: IDisposable
    {
        string Name { set; get; }
    }
}
