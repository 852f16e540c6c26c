/*
 * Scalable holder of level-up rewards: it takes LevelUpData, positions the rewards and handles
 * dismissal.
 */
using Core.Data.Server.User;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Slots.LevelUp
{
    public interface ILevelUpRewardsHolder : IScalable, IScaleOrigin
    {
        void SetRewardData(LevelUpData data);

        void PositionRewards();

        void OnDismiss();
    }
}
