/*
 * Named, visible store bonzo that animates in and can stop; it reports when the animation is
 * complete and notifies IBonzoListener observers.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Store.Listeners;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Store.Objects
{
    public interface IStoreBonzo : INotifier<IBonzoListener>, IVisible, INameable
    {
        bool AnimationComplete { get; }
        void AnimateIn();
        void StopAnimation();
    }
}
