/*
 * Observer given the high-roller flag when the service reports a status update.
 */
namespace Core.Interfaces.HighRoller
{
    public interface IHighRollerServiceListener
    {
        void OnHighRollerStatusUpdated(bool isHighRoller);
    }
}
