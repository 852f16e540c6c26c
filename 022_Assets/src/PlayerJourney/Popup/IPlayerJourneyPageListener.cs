/*
 * Callback contract for being told which page index is now in view.
 */
namespace PlayerJourney.Popup
{
    public interface IPlayerJourneyPageListener
    {
        void OnPlayerJourneyPageInView(int pageIndex);
    }
}
