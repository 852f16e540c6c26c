/*
 * Callback contract through which a swipe detector reports a swipe's direction.
 */
using OpenTK;

namespace PlayerJourney.Popup
{
    public interface IPlayerJourneySwipeListener
    {
        void OnPageSwipedDetected(Vector2 direction);
    }
}
