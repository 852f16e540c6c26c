/*
 * Disposable slot run, started with a mediator, a slot id and a town id; it notifies
 * ISlotCompleteListener observers.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Slots
{
    public interface ISlotInstance : INotifier<ISlotCompleteListener>, IDisposable
    {
        void Start(IMediator mediator, string id, string townID);
    }
}
