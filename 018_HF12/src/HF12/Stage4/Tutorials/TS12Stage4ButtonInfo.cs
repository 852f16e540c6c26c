/*
 * Tutorial step that points the hand at the accelerate button with a wait-for-green message. After
 * WaitTextTime it swaps to the tap message and ends.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core.Animations;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF12.Scenes;
using Kraken.Core.Events;

namespace HF12.Stage4.Tutorials
{
    public class TS12Stage4ButtonInfo : TutorialState
    {
        HF12TutorialData4 _TData;
        HF12TutorialScene _TutorialScene;
        HF12Scene4 _Scene;
        IPointHand _Hand;
        ITextBox _TxtBox;

        string Callbacks => StateName + "_Callbacks";

        public TS12Stage4ButtonInfo() : base(nameof(TS12Stage4ButtonInfo))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Scene = GetScene<HF12Scene4>();
            _TutorialScene = GetScene<HF12TutorialScene>();
            _TData = _TutorialScene.Get<HF12TutorialData4>();
            _Hand = _TutorialScene.Get<IPointHand>(nameof(HF12) + "-Stage4-PointHand-AccelerateButton");
            _TxtBox = _TutorialScene.Get<NinePatchTextBox>(nameof(HF12) + "-Stage4-Text");

            // Point at button
            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_TData.WaitTillGreenText, _TData.TextChangeTime);
            _Hand.Visible = true;
            _Hand.Start();

            // The hand and text box stay visible and running when this state ends;
            // TS12Stage4ButtonInteract looks them up by the same names and keeps using them.
            new TimedCallback(_TData.WaitTextTime, () =>
            {
                _TxtBox.ChangeText(_TData.TapToAccelerateText, _TData.TextChangeTime);

                EndState = true;
            }, Callbacks);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Cancels the pending text swap if the state is left before WaitTextTime elapses, so
            // the swap cannot fire during a later state.
            TimedCallbackManager.CancelGroup(Callbacks);
        }
    }
}
