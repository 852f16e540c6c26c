/*
 * Value box for wheel winnings that counts up to a value over a duration, can play audio, and
 * tells countup listeners when it is done.
 */
using System;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Layout;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface ICreditWheelWinningsBox : IValueBox, INotifier<ICreditCountupListener>
    {
        void SetValue(long value, TimeSpan countupDuration, bool playAudio = false);
    }
}
