/*
 * Shows the damage-meter caption with a pointing hand for three seconds. Then it stops the hand,
 * shrinks the caption and ends the state.
 */
using System;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.States;
using HF08.Scenes;
using Kraken;
using Kraken.Core.Events;
using OpenTK;

namespace HF08.Stage1.Tutorials
{
    public class TS08Damage : TutorialState
    {
        #region DATA MEMBERS
        
        private HF08TutorialScene _TutorialScene;
        private IPointHand _DamagePointHand;
        private NinePatchTextBox _TxtBox;
        private int _EnterToken;
        #endregion
        
        #region ENTER EXIT

        public TS08Damage() : base(nameof(TS08Damage))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _TutorialScene = GetScene<HF08TutorialScene>();

            _DamagePointHand = _TutorialScene.DamagePointHand;

            _TxtBox = _TutorialScene.TextBoxLower;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Get the damage meter to max",
                TimeSpan.FromSeconds(.2));

            _DamagePointHand.Visible = true;
            _DamagePointHand.Start();

            // Each entry increments _EnterToken and captures the new value, and OnExit increments
            // it again. A callback from an earlier entry therefore sees a mismatch and does
            // nothing. For example, entering gives token 1, exiting raises the field to 2, and a
            // late timer still holding 1 returns at once.
            int token = ++_EnterToken;
            new TimedCallback(
                TimeSpan.FromSeconds(3),
                () =>
                {
                    if (token != _EnterToken) return;
                    _DamagePointHand.Stop();
                    _TxtBox.ChangeSize(
                        Vector2.Zero,
                        TimeSpan.FromSeconds(.2f),
                        () => { if (token == _EnterToken) EndState = true; });
                });
        }

        protected override void OnExit()
        {
            base.OnExit();
            _EnterToken++;
            
            _DamagePointHand.Stop();

            _TxtBox.Visible = false;
            // The shrink is undone instantly by setting the caption back to size One with zero
            // duration.
            _TxtBox.ChangeSize(Vector2.One, TimeSpan.Zero);
        }

        #endregion
    }
}
