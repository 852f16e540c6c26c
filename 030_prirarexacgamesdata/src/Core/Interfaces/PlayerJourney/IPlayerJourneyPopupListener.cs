/*
 * Observer given the player journey step that completed.
 */
using Core.Data.PlayerJourney;

namespace Core.Interfaces.PlayerJourney
{
    public interface IPlayerJourneyPopupListener
    {
        void OnPlayerJourneyStepComplete(PlayerJourneyStep step);
    }
}
