/*
 * App rating service set up with RatingSettings. It counts launches, with a flag for whether a
 * popup may show, and counts events. It can request a rating directly and reset its progress.
 */
using Kraken.Core.Platform.Rating;

namespace Core.Interfaces.Platform.Services
{
    public interface IRatingService
    {
        void Init(RatingSettings settings);

        void RateApp();

        void IncrementLaunches(bool canShowPopup);

        void IncrementEvents();

        void ResetProgress();
    }
}
