/*
 * Second tutorial step, pointing out the cash meter. It shows the cash-meter text and the hand
 * pointing at the meter. After WaitTextTime it stops the hand and shrinks the text. After another
 * HandStoppageTime seconds it ends the state. OnExit cancels the pending callbacks and resets the
 * hand and text box immediately.
 */
#region

using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using HF12.Scenes;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;

#endregion

namespace HF12.Stage1.Tutorials
{
    public class TS12Stage1CashMeter : TutorialState
    {
        /// <summary>
        /// The same group name is used by the collect and easy tutorial states, so cancelling the
        /// group here also cancels any of their callbacks still pending.
        /// </summary>
        private const string CALLBACKS = "TS12Collect_Callbacks";
        private HF12TutorialData1 _TData;
        private HF12TutorialScene _TutorialScene;
        private IPointHand _Hand;

        private ITextBox _TxtBox;

        public TS12Stage1CashMeter()
            : base(nameof(TS12Stage1CashMeter))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = GetScene<HF12TutorialScene>();
            _TData = _TutorialScene.Get<HF12TutorialData1>();

            _Hand = _TutorialScene.Get<IPointHand>("HF12-Stage1-PointHand-Cash");
            _TxtBox = _TutorialScene.Get<ITextBox>("HF12-Stage1-Text");

            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_TData.CashMeterText, _TData.TextChangeTime);

            _Hand.Visible = true;
            _Hand.Start();

            // The two timers are nested. With WaitTextTime 3s and HandStoppageTime 1.5, the text
            // shrinks at 3s and EndState is set at 4.5s after entry.
            new TimedCallback(_TData.WaitTextTime,
                () =>
                {
                    _Hand.Stop();
                    _TxtBox.ChangeSize(Vector2.Zero, _TData.TextChangeTime);

                    new TimedCallback(TimeSpan.FromSeconds(_TData.HandStoppageTime), () =>
                    {
                        EndState = true;
                    }, CALLBACKS);
                }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Cancelling stops a late callback from setting EndState or resizing the text box
            // after the state has exited.
            TimedCallbackManager.CancelGroup(CALLBACKS);
            _Hand.Visible = false;
            _Hand.Stop();
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
        }
    }
}
