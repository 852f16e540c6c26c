/*
 * Visible, named, disposable transition effect that can be started or skipped and notifies
 * ITransitionListener.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Transitions
{
    public interface ITransition : IVisible, IDisposable, INameable, INotifier<ITransitionListener>
    {
        void Start();
        void Skip();
    }
}
