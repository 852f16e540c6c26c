/*
 * Shows that compartments can be smashed in any order by moving a roaming tap hand over each
 * compartment's glass in turn, two seconds apart, then ending the state. OnEnter resets every
 * compartment and starts the chain. TapCompartment reschedules itself through the tweener until
 * the last compartment. OnExit cancels the tweener so no pending timer fires after the state is
 * left.
 */
using System;

using Core.Common.Helper;
using Core.Common.Objects.Tutorials;

using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;

using HF02.Scenes;
using HF02.Stage1.Interfaces;

using Kraken.Core.Graphics.Glide;

namespace HF02.Stage1.Tutorials
{
    public class TS02CanSmashAnywhere : TutorialState
    {
        public TS02CanSmashAnywhere() : base("TS02CanSmashAnywhere")
        {
        }

        #region Private Members

        private ICompartment[] _Compartments;
        private IRoamingTapHand _RoamingTapHand;
        private NinePatchTextBox _TextBox;
        private Tweener _Tweener;

        #endregion

        protected override void OnEnter()
        {
            base.OnEnter();
            _Tweener = new Tweener(true);
            _TextBox = GetScene<HF02TutorialScene>().TextBox;
            _TextBox.Visible = true;
            _TextBox.ChangeText("You can smash in any order",
                TimeSpan.FromSeconds(0.3));
            var scene = GetScene<HF02JewelerScene>();
            _Compartments = scene.Compartments;
            foreach (var c in _Compartments)
                c.Reset();

            var ts02Scene = GetScene<HF02TutorialScene>();
            _RoamingTapHand = ts02Scene.Get<IRoamingTapHand>();
            _RoamingTapHand.SetRect(_Compartments[0].Glass.HitBox);
            _RoamingTapHand.Start();
            _RoamingTapHand.Visible = true;
            TapCompartment(0, End);
        }

        /// <summary>
        /// Recursive chain: with four compartments the hand is on glass 0 at 0s, 1 at 2s, 2 at 4s
        /// and 3 at 6s, stops at 8s, and End runs at 8.5s.
        /// </summary>
        private void TapCompartment(int index, Action completeAction)
        {
            _RoamingTapHand.SetRect(_Compartments[index].Glass.HitBox);
            _Tweener.Timer(2f).OnComplete(() =>
            {
                // The pre-increment moves to the next compartment before the bounds check, so the
                // last compartment's timer ends the chain.
                if (++index >= _Compartments.Length)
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
            _TextBox.ChangeText("", TimeSpan.Zero);
            _Tweener.Cancel();
        }
    }
}
