/*
 * Server user calls: level-up bonus, user credit, user progression, high-roller threshold and
 * high-roller confirmation, each through a typed callback. The credit and progression calls
 * default forced to true, and observers are IServerUserListener subtypes.
 */
using Core.Data.Server.HighRoller;
using Core.Data.Server.User;
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Server.User
{
    public interface IServerUser : IServerService, INotifier<IServerUserListener>
    {
        void GetLevelUpBonus(Action<LevelUpData> onComplete, bool forced);
        void GetUserCredit(Action<UserCreditData> onComplete, bool forced = true);
        void GetUserProgression(Action<UserProgressionData> onComplete, bool forced = true);
        void GetHighRollerThreshold(Action<HighRollerThresholdData> onComplete);
        void ConfirmHighRoller(Action<ConfirmHighRollerData> onComplete);
    }
}
