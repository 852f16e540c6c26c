/*
 * Loading screen transition that is started with a mediator and then closed; progress is given as
 * one float or as completed and total counts.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Transitions
{
    public interface ILoadingTransition : IItemBag, INameable, IDisposable, INotifier<ILoadingTransitionListener>
    {
        void Start(IMediator mediator);
        void SetLoadProgress(float single);
        void SetLoadProgress(int total, int completed);
        void Close();
    }
}
