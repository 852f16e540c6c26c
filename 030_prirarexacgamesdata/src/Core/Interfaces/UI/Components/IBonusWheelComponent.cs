/*
 * Bonus wheel button that notifies button listeners and shows a countdown through TimeLeft and
 * TimeText, both set through SetTimeLeft.
 */
using System;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.Components
{
    public interface IBonusWheelComponent : IUIButton, INotifier<IButtonListener>
    {
        String TimeText { get; }
        TimeSpan TimeLeft { get; }
        void SetTimeLeft(TimeSpan timeLeft);

        /// <summary>
        /// Progress comes from the total number of wheels spun, whether a credit is available, and
        /// a super-wheel flag.
        /// </summary>
        void SetWheelProgress(long totalWheelsSpun, bool creditAvailable, bool isSuperWheel);
    }
}
