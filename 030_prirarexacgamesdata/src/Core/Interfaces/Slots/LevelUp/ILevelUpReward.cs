/*
 * Scalable, visible level-up reward that exposes its layout container. It is given LevelUpData,
 * handles dismissal, and reports whether given data requires it.
 */
using Core.Data.Server.User;
using Core.Interfaces.Core;
using Kraken.Core.Layout;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.Slots.LevelUp
{
    public interface ILevelUpReward : IScaleOrigin, IScalable, IVisible
    {
        Container RewardContainer { get; }

        void SetData(LevelUpData data);

        void OnDismiss();

        bool IsRequired(LevelUpData data);
    }
}
