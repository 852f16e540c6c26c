/*
 * Last tutorial step. It swaps the shared text box to the easy-to-use text, waits WaitTextTime,
 * shrinks the text, and ends the state HandStoppageTime seconds later. OnExit hides the box and
 * collapses it immediately.
 */
#region

using System;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using HF12.Scenes;
using HeistCore.States;
using Kraken.Core.Events;
using OpenTK;

#endregion

namespace HF12.Stage1.Tutorials
{
    public class TS12Stage1Easy : TutorialState
    {
        private const string CALLBACKS = "TS12Collect_Callbacks";
        private HF12TutorialData1 _TData;
        private HF12TutorialScene _TutorialScene;

        private ITextBox _TxtBox;

        public TS12Stage1Easy()
            : base(nameof(TS12Stage1Easy))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = GetScene<HF12TutorialScene>();
            _TData = _TutorialScene.Get<HF12TutorialData1>();

            _TxtBox = _TutorialScene.Get<ITextBox>("HF12-Stage1-Text");

            // Only the text changes here. Visibility is not set, so the box shows only if an
            // earlier state left it visible.
            _TxtBox.ChangeText(_TData.EasyText, _TData.TextChangeTime);

            new TimedCallback(_TData.WaitTextTime,
                () =>
                {
                    _TxtBox.ChangeSize(Vector2.Zero, _TData.TextChangeTime);
                    new TimedCallback(TimeSpan.FromSeconds(_TData.HandStoppageTime),
                        () =>
                        {
                            EndState = true;
                        }, CALLBACKS);
                }, CALLBACKS);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // The text box is hidden and collapsed at once, with a zero-duration resize.
            _TxtBox.Visible = false;
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
        }
    }
}
