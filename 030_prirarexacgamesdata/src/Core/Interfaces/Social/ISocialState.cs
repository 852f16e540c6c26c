/*
 * Social flow state that is started with a mediator and can be stopped; it exposes completion and
 * a settable callback that receives the state.
 */
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Social
{
    public interface ISocialState
    {
        bool IsComplete { get; }
        Action<ISocialState> OnComplete { get; set; }
        void Start(IMediator mediator);
        void Stop();
    }
}
