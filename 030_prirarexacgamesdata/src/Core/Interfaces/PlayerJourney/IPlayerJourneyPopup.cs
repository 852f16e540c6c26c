/*
 * Popup that displays a player journey step and offers two ways to hear of completion: a settable
 * OnStepComplete action and IPlayerJourneyPopupListener observers, and both receive the step.
 */
using Core.Data.PlayerJourney;
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.PlayerJourney
{
    public interface IPlayerJourneyPopup : INotifier<IPlayerJourneyPopupListener>
    {
        Action<PlayerJourneyStep> OnStepComplete { get; set; }

        void Display(PlayerJourneyStep step);
    }
}
