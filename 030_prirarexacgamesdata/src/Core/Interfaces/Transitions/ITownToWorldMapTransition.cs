/*
 * Disposable transition from a town to the world map, which needs only a mediator to start.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface ITownToWorldMapTransition : IDisposable, INotifier<ITownToWorldMapTransitionListener>
    {
        void Start(IMediator mediator);
    }
}
