/*
 * User listener given updated level-up data.
 */
using Core.Data.Server.User;

namespace Core.Interfaces.Server.User
{
    public interface IServerUserLevelUpListener : IServerUserListener
    {
        void OnLevelUpUpdated(LevelUpData levelUpData);
    }
}
