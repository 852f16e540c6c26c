/*
 * Named award animation started on demand; it notifies IAwardVisualListener observers, which get
 * the visual back.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Store.Listeners;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Store.Objects
{
    public interface IAwardVisual : INotifier<IAwardVisualListener>, INameable
    {
        void StartAnimation();
    }
}
