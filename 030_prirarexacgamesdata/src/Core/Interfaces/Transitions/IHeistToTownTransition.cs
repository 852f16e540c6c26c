/*
 * Disposable transition started with a mediator, a town id and heist data, which reports load
 * success or failure to its listeners.
 */
using System;
using Core.Data.Server.Town;
using Core.Interfaces.Core;

namespace Core.Interfaces.Transitions
{
    public interface IHeistToTownTransition : IDisposable, INotifier<IHeistToTownTransitionListener>
    {
        void Start(IMediator mediator, string townID, TownHeistData heistData);
    }
}
