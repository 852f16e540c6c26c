/*
 * Contract for a skippable, resettable image transition that reports its progress to listeners.
 */
namespace HF11.Stage1.Interfaces
{
    using Core.Interfaces.Core;
    using Kraken.Core.Interfaces;

    public interface IF1ImageTransition : INameable, IDisposable, IVisible, IResettable, INotifier<IF1ImageTransitionListener>
    {
        void Start();
        void Skip();
    }
}
