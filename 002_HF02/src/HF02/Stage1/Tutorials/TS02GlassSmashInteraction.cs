/*
 * Has the player break one compartment's glass. OnEnter picks the compartment at the model's
 * TutorialCabinetIndex, stores it on the tutorial scene for the later jewel states, gives its
 * glass the tutorial hit count, registers this state as the glass listener and starts a tap hand
 * over it. The glass reports back through OnCrack, which switches the prompt once, and OnSmashed,
 * which ends the state. OnExit undoes the registration and leaves the glass smashed.
 */
#region Using Directives

using System;

using Core.Common.Helper;
using Core.Common.Objects.Tutorials;
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;

using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;

using HF02.Scenes;
using HF02.Stage1.Interfaces;

using Kraken.Core.Graphics.Glide;
using Kraken.Core.Interfaces;

using OpenTK;

#endregion

namespace HF02.Stage1.Tutorials
{
    public class TS02GlassSmashInteraction : TutorialState, IGlassListener
    {
        public TS02GlassSmashInteraction() : base("TSGlassSmashInteraction")
        {
        }

        private ICompartment _Compartment;
        private IGlass _Glass;
        private IRoamingTapHand _RoamingTapHand;
        private HF02JewelerScene _Scene;
        private NinePatchTextBox _TxtBox;
        private bool _IsCracked;
        private Tweener _Tweener;

        protected override void OnEnter()
        {
            base.OnEnter();
            _Tweener = new Tweener(true);
            _TxtBox = GetScene<HF02TutorialScene>().TextBox;
            _Scene = GetScene<HF02JewelerScene>("Jewelers");
            _Compartment = _Scene.Compartments[GetModel<HF02Model>().TutorialCabinetIndex];
            _Compartment.Activate();
            HF02TutorialScene ts02Scene = GetScene<HF02TutorialScene>();
            // TS02JewelCollectInformation and TS02JewelCollectInteraction read
            // TutorialCompartment, so they must run after this state.
            ts02Scene.TutorialCompartment = _Scene.Compartments[GetModel<HF02Model>().TutorialCabinetIndex];
            _Glass = ts02Scene.TutorialCompartment.Glass;
            // Replaces the glass's hit count with the tutorial value, 5 by default.
            _Glass.HitsToBreak = GetModel<HF02Model>().TutorialHitGlass;
            _Glass.InputEnabled = true;
            _Glass.RegisterListener(this);
            _RoamingTapHand = ts02Scene.Get<IRoamingTapHand>();
            _RoamingTapHand.SetRect(_Glass.HitBox);
            _RoamingTapHand.Visible = true;
            _RoamingTapHand.Start();
        }

        public void OnCrack()
        {
            // The flag limits stopping the hand and changing the prompt to the first crack.
            if (_IsCracked) return;
            _RoamingTapHand.Stop();
            _Tweener.Cancel();
            _TxtBox.ChangeText("Keep Smashing!", TimeSpan.FromSeconds(0.2));
            _IsCracked = true;
        }

        public void OnSmashed()
        {
            EndState = true;
            _TxtBox.Visible = false;
            _TxtBox.ChangeSize(Vector2.Zero, TimeSpan.Zero);
        }

        protected override void OnExit()
        {
            base.OnExit();
            _RoamingTapHand.Stop();
            _Tweener.Cancel();
            _Tweener.Dispose();
            _Glass.DeregisterListener(this);
            // Marks the glass smashed however the state is left, so it stays smashed for the
            // states that follow.
            _Glass.SetSmashed(true);
            _Compartment.Deactivate();
        }
    }
}
