/*
 * Contract for the stage 3 helicopter, which carries a statue on its rope and drops it with a
 * success flag. Movement is tuned by a delay, a speed and an integer distance range, and
 * AbovePlinthOffset is a settable position. Listeners hear of arrival on screen, each move with a
 * progression value, presses, each drop attempt and its completion, and overall completion.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF09.Stage3.Interfaces {
    public interface IStage3Helicopter : IVisible, IStagable, IHitbox, IResettable, INotifier<IStage3HelicopterListener> {
        IStage3HelicopterRope Rope { get; }
        Vector2 AbovePlinthOffset { get; set; }
        float MoveDelay { get; set; }
        float MoveSpeed { get; set; }
        int MinMoveDistance { get; set; }
        int MaxMoveDistance { get; set; }

        void AnimateIn();
        void SetEnabled(bool enabled);
        void SetOscillating(bool active);
        void DropStatue(bool success);
        void AnimateOut();
    }

    public interface IStage3HelicopterListener {
        void OnScreen(IStage3Helicopter helicopter);
        void OnHelicopterMoved(IStage3Helicopter helicopter, float progression);
        void OnPressed(IStage3Helicopter helicopter);
        void OnDropAttempt(IStage3Helicopter helicopter, bool success);
        void OnDropAttemptComplete(IStage3Helicopter helicopter, bool success);
        void OnComplete(IStage3Helicopter helicopter);
    }
}
