/*
 * Contract for the stage 1 helicopter: a resettable, tappable hitbox with a rope, whose position
 * is reported to listeners as a progress value. The tutorial state drives it in order. It calls
 * AnimateIn and answers OnScreen with LowerHook. It enables input on OnHookLowered, then answers
 * OnPressed with FailedHookAttempt or CenterHelicopterOnWinLocation.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF09.Stage1.Interfaces {
    public interface IStage1Helicopter : IVisible, IHitbox, IResettable, INotifier<IStage1HelicopterListener> {
        /// <summary>
        /// Listeners get this value through OnProgressUpdated; the tutorial treats values strictly
        /// between minus and plus the win threshold as on target.
        /// </summary>
        float Progress { get; set; }
        Vector2 Offset { get; set; }
        Vector2 TargetOffset { get; set; }
        IStage1HelicopterRope Rope { get; }

        void SetMovementDelay(float delay);
        void SetMovementDistanceRange(float min, float max);
        void SetSpeed(float speed);

        void AnimateIn();
        void SetEnabled(bool enabled);
        void LowerHook();
        void SetMovementActive(bool active);
        void FailedHookAttempt();
        void CenterHelicopterOnWinLocation();
    }

    public interface IStage1HelicopterListener {
        void OnScreen(IStage1Helicopter helicopter);
        void OnHookLowered(IStage1Helicopter helicopter);
        void OnProgressUpdated(IStage1Helicopter helicopter, float progression);
        void OnPressed(IStage1Helicopter helicopter);
        void OnHookFailedStatueHit(IStage1Helicopter helicopter);
        void OnHookFailedComplete(IStage1Helicopter helicopter);
        void OnComplete(IStage1Helicopter helicopter);
    }
}
