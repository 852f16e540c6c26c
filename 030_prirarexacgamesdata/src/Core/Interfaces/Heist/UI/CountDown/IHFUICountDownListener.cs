/*
 * Listener type for IHFUICountDown, with one callback that signals the countdown is complete.
 */
namespace Core.Interfaces.Heist.UI.CountDown
{
    public interface IHFUICountDownListener
    {
        void CountDownComplete();
    }
}
