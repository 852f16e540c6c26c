/*
 * Level-up coin observer: told the initial transfer is done, with the time left, and told the
 * spline animation is done.
 */
using System;

namespace Core.Interfaces.Slots.LevelUp
{
    public interface ILevelUpCoinListener
    {
        void OnInitialTransferComplete(TimeSpan timeTilAnimationComplete);
        void OnSplineAnimationComplete();
    }
}
