/*
 * Disposable transition from startup to the world map, which needs only a mediator to start.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface IStartupToWorldMapTransition : IDisposable, INotifier<IStartupToWorldMapTransitionListener>
    {
        void Start(IMediator mediator);
    }
}
