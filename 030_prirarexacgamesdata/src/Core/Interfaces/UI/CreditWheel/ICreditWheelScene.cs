/*
 * Credit wheel scene that is also a transition. It exposes the wheel, the bonus, multiplier and
 * winnings boxes, the touch rotator, the highlight and the prompt.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Transitions;
using Core.Interfaces.UI.CreditWheel.Components;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.UI.CreditWheel
{
    public interface ICreditWheelScene : ITransition, IVisible, INotifier<ITransitionListener>
    {
        ICreditWheel CreditWheel { get; }
        IValueBox BonusBox { get; }
        IValueBox MultiplierBox { get; }
        ICreditWheelWinningsBox WinningsBox { get; }
        IWheelRotater TouchRotator { get; }
        IWheelHighlight WheelHighlight { get; }
        IWheelPrompt WheelPrompt { get; }
        /// <summary>
        /// Reports whether the scene is OnScreen, and Reset returns the scene to its starting
        /// state.
        /// </summary>
        bool OnScreen { get; }
        void Reset();
    }
}
