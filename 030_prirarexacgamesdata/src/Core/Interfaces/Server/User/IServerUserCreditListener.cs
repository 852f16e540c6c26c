/*
 * Credit listener; its OnDataUpdated shares its name with an overload on the progression listener.
 */
using Core.Data.Server.User;

namespace Core.Interfaces.Server.User
{
    public interface IServerUserCreditListener : IServerUserListener
    {
        void OnDataUpdated(UserCreditData credit);
    }
}
