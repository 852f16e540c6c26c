/*
 * Disposable transition from the world map into a town, started with a mediator and the town id.
 */
using System;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface IWorldMapToTownTransition : IDisposable, INotifier<IWorldMapToTownTransitionListener>
    {
        void Start(IMediator mediator, string townId);
    }
}
