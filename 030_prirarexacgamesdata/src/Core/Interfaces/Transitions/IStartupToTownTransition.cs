/*
 * Disposable transition from startup into a town, started with a mediator and the town id.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface IStartupToTownTransition : IDisposable, INotifier<IStartupToTownTransitionListener>
    {
        void Start(IMediator mediator, string townId);
    }
}
