/*
 * Resettable heist countdown started from an integer value; it notifies IHFUICountDownListener
 * observers.
 */
using Core.Interfaces.Core;

namespace Core.Interfaces.Heist.UI.CountDown
{
    public interface IHFUICountDown : IHFUIComponent,IResettable,INotifier<IHFUICountDownListener>
    {
        void Start(int startingValue);
    }
}
