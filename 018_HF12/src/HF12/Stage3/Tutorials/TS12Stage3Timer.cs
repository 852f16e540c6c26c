/*
 * Shows the timer hint with the same sequence as the cash meter state, using the timer text and a
 * hand aimed at the timer. Text and hand appear on entry. After WaitTextTime the hand stops and
 * the text shrinks away, and HandStoppageTime seconds later EndState is set. Exit cancels pending
 * callbacks and hides the hand and text immediately.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Animations;
using HeistCore.Interfaces.Tutorial;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using HF12.Scenes;
using HeistCore.States.Heist;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using OpenTK;

namespace HF12.Stage3.Tutorials
{
    public class TS12Stage3Timer : TutorialState
    {
        /// <summary>
        /// The collect and cash meter states use the same group name, so any of them cancelling the
        /// group also drops callbacks queued by the others.
        /// </summary>
        const string CALLBACKS = "TS12Collect_Callbacks";

        HF12TutorialData3 _TData;
        HF12TutorialScene _TutorialScene;
        IPointHand _Hand;
        ITextBox _TxtBox;

        public TS12Stage3Timer() : base(nameof(TS12Stage3Timer))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _TutorialScene = GetScene<HF12TutorialScene>();
            _TData = _TutorialScene.Get<HF12TutorialData3>();
            // The hand is looked up by its scene name, and the suffix selects the hand placed over
            // the timer.
            _Hand = _TutorialScene.Get<IPointHand>($"{nameof(HF12)}-Stage3-PointHand-Timer");
            _TxtBox = _TutorialScene.Get<ITextBox>($"{nameof(HF12)}-Stage3-Text");
            _TxtBox.Visible = true;
            _TxtBox.ChangeText(_TData.TimerText, _TData.TextChangeTime);
            _Hand.Visible = true;
            _Hand.Start();

            // Both nested callbacks join the group, so OnExit cancels whichever is still pending:
            // the outer text wait or the inner stoppage delay.
            new TimedCallback(_TData.WaitTextTime, () =>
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
            
            TimedCallbackManager.CancelGroup(CALLBACKS);
            _Hand.Visible = false;
            _Hand.Stop();

            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
        }
    }
}
