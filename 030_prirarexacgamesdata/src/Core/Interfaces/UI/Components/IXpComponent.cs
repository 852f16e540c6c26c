/*
 * XP display with a prestige state: SetPrestige switches it directly, while AnimatePrestige
 * animates the change and can be forced.
 */
using System;
using Core.Data.Server.User;
using Core.Interfaces.Core.Input;

namespace Core.Interfaces.UI.Components
{
    public interface IXpComponent : IUIComponent
    {
        bool IsPrestiged { get; }

        void SetPrestige(bool active);
        /// <summary>
        /// onComplete is optional and receives this component when the animation finishes.
        /// </summary>
        void AnimatePrestige(bool active, Action<IXpComponent> onComplete = null, bool force = false);
        void SetDisplayLevel(UserProgressionData progressionData, bool playSplash = true);

        /// <summary>
        /// SetDisplayLevel and ResetBar take user progression data; this adds XP as a long.
        /// </summary>
        void IncreaseXP(long xp);

        void ResetBar(UserProgressionData progressionData);
    }
}
