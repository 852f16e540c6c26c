/*
 * Named, disposable animator that is started on a ring and stopped, and notifies completion
 * listeners.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Listeners;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IRingAnimator : INotifier<ICompletionListener>, INameable, IDisposable
    {
        void Start(ICreditWheelRing ring);
        void Stop();
    }
}
