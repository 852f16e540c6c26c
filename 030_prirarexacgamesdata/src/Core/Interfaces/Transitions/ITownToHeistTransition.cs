/*
 * Disposable transition from a town into a heist, started with a mediator, a town id and heist
 * data, which sends load results to its listeners.
 */
using System;
using Core.Data.Server.Town;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface ITownToHeistTransition : IDisposable, INotifier<ITownToHeistTransitionListener>
    {
        void Start(IMediator mediator, string townID, TownHeistData heistData);
    }
}
