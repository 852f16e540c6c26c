/*
 * Disposable transition from a town into a slot, started with a mediator plus the slot id, nrgsId
 * and town id.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface ITownToSlotTransition : IDisposable, INotifier<ITownToSlotTransitionListener>
    {
        void Start(IMediator mediator, string slotId, string nrgsId, string townId);
    }
}
