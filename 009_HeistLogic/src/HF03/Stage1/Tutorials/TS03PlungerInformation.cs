/*
 * Applies the stage 1 tutorial UI layout, shows the detonation prompt in the upper text box and
 * ends at once, without waiting for the text animation, leaving the box visible for the next
 * tutorial state.
 */
using System;
using Core.Common.Objects.Tutorials;
using HF03.Scenes;
using HeistCore;
using HeistCore.States;
using Kraken.Core.GameLogic;

namespace HF03.Stage1.Tutorials
{
    public class TS03PlungerInformation : TutorialState
    {
        private NinePatchTextBox _TxtBox;

        public TS03PlungerInformation() : base("TSPlungerInformation")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            HeistUI.SetConfiguration("HF03UIConfig-TutorialStage1");

            _TxtBox = GetScene<HF03TutorialScene>().TextBoxUpper;
            _TxtBox.Visible = true;
            _TxtBox.ChangeText("Tap to detonate dynamite!", TimeSpan.FromSeconds(0.2), null);
            EndState = true;
        }

        protected override void OnExit()
        {
            base.OnExit();
        }
    }
}
