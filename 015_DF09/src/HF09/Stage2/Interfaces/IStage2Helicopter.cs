/*
 * Contract for the stage 2 helicopter: a stageable, resettable hitbox with a rope that can grab an
 * IStage2Statue, vibrate and fly off screen, and that reports taps, completion and leaving the
 * screen to listeners.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF09.Stage2.Interfaces {
    public interface IStage2Helicopter : IVisible, IHitbox, IResettable, IStagable, INotifier<IStage2HelicopterListener> {
        Vector2 Offset { get; set; }
        IStage2HelicopterRope Rope { get; }

        void GrabStatue(IStage2Statue statue);
        void SetEnabled(bool enabled);
        void SetVibrating(bool active);
        void FlyOffScreen();
    }

    public interface IStage2HelicopterListener {
        void OnTapped(IStage2Helicopter helicopter);
        void OnComplete(IStage2Helicopter helicopter);
        void OnFlownOffScreen(IStage2Helicopter helicopter);
    }
}
