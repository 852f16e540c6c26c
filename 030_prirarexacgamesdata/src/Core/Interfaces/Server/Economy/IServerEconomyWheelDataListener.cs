/*
 * Economy listener given updated credit wheel data.
 */
using Core.Data.Server.FreeCredit;
namespace Core.Interfaces.Server.Economy
{
    public interface IServerEconomyWheelDataListener : IServerEconomyListener
    {
        void OnWheelDataUpdated(WheelData wheelData);
    }
}
