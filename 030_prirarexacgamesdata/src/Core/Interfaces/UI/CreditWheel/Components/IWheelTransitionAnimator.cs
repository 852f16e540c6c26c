/*
 * Scene-scaled animator that is given a wheel and a mediator and runs AnimateIn and AnimateOut.
 */
using Core.Interfaces.UI.Layout;

namespace Core.Interfaces.UI.CreditWheel.Components
{
    public interface IWheelTransitionAnimator : ISceneScalable
    {
        void AnimateIn();
        void AnimateOut();

        void SetWheel(ICreditWheel wheel);
        void SetMediator(IMediator mediator);
    }
}
