/*
 * Disposable transition between towns, started with a mediator and the target town id.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface ITownToTownTransition : IDisposable, INotifier<ITownToTownTransitionListener>
    {
        void Start(IMediator mediator, string townId);
    }
}
