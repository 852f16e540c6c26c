/*
 * Disposable object with a Position property and a Translate method that takes a Vector2.
 */
using OpenTK;

namespace Kraken.Core.Interfaces
{
    public interface ITranslatable : IDisposable
    {
        Vector2 Position { set; get; }

        void Translate(Vector2 position);
    }
}
