/*
 * Hands the tutorial over to stage two in a single call: it disables stage-one door smashing,
 * clears the progress bar, switches the UI configuration and ends at once.
 */
using Core.Common.Attributes.Heist;
using HF07.Scenes;
using HF07.Stage1.Interfaces;
using HF07.Tutorials;
using Core.Interfaces.Heist.UI.ProgressBar;
using HeistCore.States;
using Core.Common.Helper;

namespace HF07.Stage1.Tutorials {
    [UnSkippable]
    public class TS07EnterStage2 : TutorialState {
        public TS07EnterStage2() : base(nameof(TS07EnterStage2)) {}

        protected override void OnEnter() {
            base.OnEnter();
            GetScene<HF07Scene1>().Get<ISmashDoors>().Active = false;
            HeistUI.Get<IHFUIProgressBar>().Reset();
            HeistUI.SetConfiguration("HF07UIConfig-TutorialStage2");
            EndState = true;
        }
    }
}
