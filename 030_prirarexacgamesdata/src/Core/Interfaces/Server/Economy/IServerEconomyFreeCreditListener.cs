/*
 * Economy listener given free-credit timer data, with a flag for whether it follows a claim.
 */
using Core.Data.Server.FreeCredit;
namespace Core.Interfaces.Server.Economy
{
    public interface IServerEconomyFreeCreditListener : IServerEconomyListener
    {
        void OnFreeCreditUpdated(FreeCreditTimerData freeCreditTimerData, bool justClaimed);
    }
}
