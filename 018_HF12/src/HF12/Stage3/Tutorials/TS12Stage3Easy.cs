/*
 * Shows the stage-three easy message, then after the text wait shrinks the text box to zero size,
 * and after the hand stoppage time ends the state. The second wait is only scheduled inside the
 * first callback, so the total delay is WaitTextTime plus HandStoppageTime.
 */
using HF12.Scenes;
using HeistCore.States;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using OpenTK;
using System;

namespace HF12.Stage3.Tutorials
{
    public class TS12Stage3Easy : TutorialState
    {
        private const string CALLBACKS = "TS12Collect_Callbacks";

        private HF12TutorialData3 _TData;
        private HF12TutorialScene _TutorialScene;
        private ITextBox _TxtBox;

        public TS12Stage3Easy() : base("TS12Stage3Easy")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _TutorialScene = GetScene<HF12TutorialScene>();
            _TData = _TutorialScene.Get<HF12TutorialData3>();
            _TxtBox = _TutorialScene.Get<ITextBox>("HF12-Stage3-Text");
            _TxtBox.ChangeText(_TData.EasyText, _TData.TextChangeTime);
            new TimedCallback(_TData.WaitTextTime, () =>
            {
                _TxtBox.ChangeSize(Vector2.Zero, _TData.TextChangeTime);
                // HandStoppageTime is given in seconds, while WaitTextTime is already a TimeSpan.
                new TimedCallback(TimeSpan.FromSeconds(_TData.HandStoppageTime), () =>
                {
                    EndState = true;
                }, CALLBACKS);
            }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _TxtBox.Visible = false;
            // A zero duration makes the size reset take effect at once.
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
        }
    }
}
