/*
 * Tutorial step that resets every till and moves a roaming tap hand across each till door in turn,
 * to show that tills can be smashed in any order. TapCompartment chains itself through Tweener
 * timers, one per till, and the last timer calls End, which sets EndState. OnExit stops the hand,
 * clears the lower text and cancels the tweener.
 */
using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;
using Kraken.Core.Graphics.Glide;
using System;
using Core.Interfaces.Core;
using HF04.Scenes;
using HF04.Stage1.Interfaces;
using OpenTK;

namespace HF04.Stage1.Tutorials
{
    public class TS04AnyOrder : TutorialState
    {
        private ITill[] _Tills;
        private IRoamingTapHand _RoamingTapHand;
        private NinePatchTextBox _TextBox;
        private Tweener _Tweener;

        public TS04AnyOrder() : base("TS04AnyOrder")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Tweener = new Tweener(true);
            _TextBox = GetScene<HF04TutorialScene>().TextBoxLower;
            _TextBox.Visible = true;
            _TextBox.ChangeText("You can smash in any order", TimeSpan.FromSeconds(0.3), null);

            var scene = GetScene<HF04Scene>();
            _Tills = scene.GetAll<ITill>();

            // The cast requires each ITill to also implement IResettable; a till that does not
            // would throw InvalidCastException here.
            foreach (var bd in _Tills)
            {
                ((IResettable) bd).Reset();
            }

            var tutorialScene = GetScene<HF04TutorialScene>();
            _RoamingTapHand = tutorialScene.Get<IRoamingTapHand>();
            _RoamingTapHand.SetRect(_Tills[0].TillDoor.HitBox); //Reset to starting position
            _RoamingTapHand.Start();
            _RoamingTapHand.Visible = true;

            TapCompartment(0, End);
        }

        /// <summary>
        /// Points the hand at the till at index, waits 2 seconds, then recurses to the next till.
        /// After the last till it stops the hand and waits 0.5 seconds more before calling
        /// completeAction, so with two tills End runs about 4.5 seconds after entry.
        /// </summary>
        private void TapCompartment(int index, Action completeAction)
        {
            _RoamingTapHand.SetRect(_Tills[index].TillDoor.HitBox);
            _Tweener
                .Timer(2)
                .OnComplete(() =>
                {
                    if (++index >= _Tills.Length)
                    {
                        _RoamingTapHand.Stop();
                        _Tweener.Timer(0.5f).OnComplete(completeAction);
                        return;
                    }

                    TapCompartment(index, completeAction);
                });
        }

        private void End()
        {
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();

            _RoamingTapHand.Stop();
            _TextBox.ChangeText("", TimeSpan.Zero, null);
            _Tweener.Cancel();
        }
    }
}
