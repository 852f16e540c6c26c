/*
 * Opens the tutorial: switches the UI to its tutorial configuration, sets every compartment's hit
 * box from the model's minimum width and height, shows the tutorial scene and its text box with
 * the "Smash Glass!" prompt, and ends at once without waiting for input.
 */
using System;

using Core.Common.Objects.Tutorials;

using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States;

using HF02.Scenes;

using OpenTK;

namespace HF02.Stage1.Tutorials
{
    public sealed class TS02GlassSmashInformation : TutorialState
    {
        public TS02GlassSmashInformation() : base("TSGlassSmashInformation")
        {
        }

        #region Private Members

        private NinePatchTextBox _TxtBox;
        private HF02JewelerScene _Scene;

        #endregion

        protected override void OnEnter()
        {
            base.OnEnter();
            HeistUI.SetConfiguration("HF02UIConfig-TutorialStart");
            _Scene = GetScene<HF02JewelerScene>("Jewelers");
            var model = GetModel<HF02Model>();
            var bigHitBox = new Vector2(model.MinHitBoxWidth, model.MinHitBoxHeight);
            foreach (var c in _Scene.Compartments)
            {
                c.SetHitBoxSize(bigHitBox);
            }
            var ts02Scene = GetScene<HF02TutorialScene>();
            // Later tutorial states reuse this scene and its text box, so it is made visible here.
            ts02Scene.Visible = true;
            _TxtBox = GetScene<HF02TutorialScene>().TextBox;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Smash Glass!", TimeSpan.FromSeconds(0.2));
            EndState = true;
        }
    }
}
