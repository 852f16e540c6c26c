/*
 * Two visible, disposable, named star contracts: IStar animates in as a single star, while
 * IStarVisual takes a star rating and animates its banner and its stars separately.
 */
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Towns.Objects.Buildings
{
    public interface IStar : IVisible, IDisposable, INameable
    {
        void AnimateIn();
    }

    public interface IStarVisual : IVisible, IDisposable, INameable
    {
        void SetStarRating(long stars);
        void AnimateBanner();
        void AnimateStars();
    }
}
