/*
 * Progression listener; a class that implements both this and the credit listener gets two
 * OnDataUpdated overloads.
 */
using Core.Data.Server.User;

namespace Core.Interfaces.Server.User
{
    public interface IServerUserProgressionListener : IServerUserListener
    {
        void OnDataUpdated(UserProgressionData userProgression);
    }
}
