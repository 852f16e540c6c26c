/*
 * Disposable transition from a slot back to a town, started with a mediator, a town id and a slot
 * id.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface ISlotToTownTransition : IDisposable, INotifier<ISlotToTownTransitionListener>
    {
        void Start(IMediator mediator, string townId, string slotId);
    }
}
