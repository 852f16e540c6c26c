/*
 * Named, disposable animation state that is entered with the ring it acts on and later exited, and
 * notifies completion listeners.
 */
using Core.Data.Server.FreeCredit;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Listeners;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IRingAnimationState : INotifier<ICompletionListener>, INameable, IDisposable
    {
        void OnEnter(ICreditWheelRing ring);
        void OnExit();
    }
}
