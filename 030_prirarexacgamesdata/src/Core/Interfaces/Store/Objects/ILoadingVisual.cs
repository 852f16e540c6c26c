/*
 * Named, visible loading indicator with text that can be set.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Store.Objects
{
    public interface ILoadingVisual : IVisible, INameable
    {
        void SetText(string text);
    }
}
