/*
 * A one-shot tutorial step: it lifts the heist anchor offset to -360, applies the stage-2 tutorial
 * UI configuration and shows the swipe prompt in the upper text box. It ends at once by setting
 * EndState within OnEnter.
 */
using HeistCore;
using HeistCore.States;
using HF03.Scenes;

namespace HF03.Stage2.Tutorials
{
    public class TS03BankInformation : TutorialState
    {
        private HF03TutorialScene _Scene;

        public TS03BankInformation() : base("TSBankInformation")
        {

        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistAnchor.SetResolutionOffset(-360f);
            HeistUI.SetConfiguration("HF03UIConfig-TutorialStage2");
            

            _Scene = GetScene<HF03TutorialScene>();
            _Scene.TextBoxUpper.Visible = true;
            _Scene.TextBoxUpper.ChangeText("Swipe into bag!", System.TimeSpan.FromSeconds(0.3));
            EndState = true;
        }

    }
}
