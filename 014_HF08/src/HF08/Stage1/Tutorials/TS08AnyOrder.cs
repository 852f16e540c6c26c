/*
 * Runs a tutorial step that shows a caption and moves a roaming tap hand across every wheel in the
 * first scene, two seconds per wheel. It then plays a black transition that reveals the second
 * scene and ends the state. OnEnter starts the walk, and TapWheel reschedules itself through one
 * shared tweener until it passes the last wheel and starts the transition. The transition's
 * completion callback hides the wheel scene and calls End. OnExit forces the same end result at
 * once if the state is left early.
 */
using System;
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Transitions;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using HF08.Scenes;
using HF08.Stage1.Interfaces;
using Kraken.Core.Graphics.Glide;
using OpenTK;

namespace HF08.Stage1.Tutorials
{
    public class TS08AnyOrder : TutorialState, ITransitionListener
    {
        private HF08Scene1 _WheelScene;
        private HF08Scene2 _TransitionScene;
        private ITransition _BlackTransition;
        private IWheel[] _Wheels;

        private readonly Tweener _Tweener = new Tweener();
        private IRoamingTapHand _RoamingTapHand;

        private NinePatchTextBox _TextBox;

        public TS08AnyOrder() : base(nameof(TS08AnyOrder))
        {
        }

        #region ENTER EXIT

        protected override void OnEnter()
        {
            base.OnEnter();

            _TextBox = GetScene<HF08TutorialScene>().TextBoxLower;
            _TextBox.Visible = true;
            _TextBox.ChangeText("You can smash in any order",
                TimeSpan.FromSeconds(0.3));

            _TransitionScene = GetScene<HF08Scene2>();
            _WheelScene = GetScene<HF08Scene1>();
            // There must be at least one wheel, because the hand is placed on element 0 below.
            _Wheels = _WheelScene.GetAll<IWheel>();

            _BlackTransition = _WheelScene.BlackTransition;
            // This registration is what lets OnScreenCovered and OnTransitionComplete drive the
            // ending, and Dispose removes it.
            _BlackTransition.RegisterListener(this);

            var tScene = GetScene<HF08TutorialScene>();
            _RoamingTapHand = tScene.Get<IRoamingTapHand>();
            _RoamingTapHand.SetRect(_Wheels[0].HitBox);
            _RoamingTapHand.Start();
            _RoamingTapHand.Visible = true;

            TapWheel(0, End);
        }

        private void TapWheel(int index, Action completeAction)
        {
            _RoamingTapHand.SetRect(_Wheels[index].HitBox);

            _Tweener
                .Timer(2f)
                .OnComplete(() =>
                {
                    // The index is advanced before the check. With three wheels the hand rests on
                    // wheels 0, 1 and 2 for two seconds each, and the transition starts about six
                    // seconds in.
                    if (++index >= _Wheels.Length)
                    {
                        _RoamingTapHand.Stop();
                        // The caption shrinks to nothing over 0.2 seconds before it is hidden and
                        // the transition is shown and started.
                        _TextBox.ChangeSize(Vector2.Zero, TimeSpan.FromSeconds(.2), () =>
                        {
                            _TextBox.Visible = false;
                            _BlackTransition.Visible = true;
                            _BlackTransition.Start();
                        });
                        return;
                    }

                    TapWheel(index, completeAction);
                });
        }

        private void End()
        {
            _TransitionScene.Visible = true;
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();

            _WheelScene.Visible = false;
            _TransitionScene.Visible = true;

            // Whatever the walk may still have running is wound down here. The transition is
            // skipped, the hand is stopped and hidden, the caption is collapsed with zero
            // duration, and the tweener's pending timer is cancelled.
            _BlackTransition.Skip();

            _RoamingTapHand.Stop();
            _RoamingTapHand.Visible = false;
            _TextBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
            _TextBox.Visible = false;

            _Tweener.Cancel();
        }

        #endregion

        #region ITRANSITIONLISTENER IMPLEMENTATIONS

        public void OnScreenCovered(ITransition transition)
        {
            _TransitionScene.Visible = true;
        }

        public void OnTransitionComplete(ITransition transition)
        {
            _WheelScene.Visible = false;

            End();
        }

        #endregion

        #region IDISPOSE

        public override void Dispose()
        {
            base.Dispose();

            _BlackTransition.DeregisterListener(this);
            _Tweener.Cancel();
            _Tweener.Dispose();
        }

        #endregion
    }
}
