/*
 * Store step that is started with a mediator and can be stopped; it reports completion through
 * IsComplete and an OnComplete callback that receives the state.
 */
using System;

namespace Core.Interfaces.Store.States
{
    public interface IStoreState
    {
        bool IsComplete { get; }
        Action<IStoreState> OnComplete { get; set; }
        void Start(IMediator mediator);
        void Stop();
    }
}
