/*
 * Contracts for a transition that can be started or skipped. Its listener is told when the screen
 * cover enters, when it exits, and when the transition completes.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Kraken.Core;
using Kraken.Core.Interfaces;

namespace HF12.Stage4.Interfaces
{
    public interface IChaseImageTransition : INameable, IDisposable, IVisible, IResettable, INotifier<IChaseImageTransitionListener>
    {
        void Start();
        void Skip();
    }

    public interface IChaseImageTransitionListener
    {
        void OnEnterScreenCover(IChaseImageTransition transition);
        void OnExitScreenCover(IChaseImageTransition transition);
        void OnTransitionComplete(IChaseImageTransition transition);
    }
}
