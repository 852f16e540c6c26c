/*
 * Tutorial state that plays the stage 1 intro animation with the HUD hidden. When the intro
 * reports OnCovered, the HUD, statue and roof base sprite are shown and the stage 1 UI
 * configuration is applied. The state ends when the intro reports OnComplete.
 */
using HF09.Scenes;
using HF09.Stage1.Interfaces;
using HeistCore.States;
using Core.Common.Helper;
using Kraken.Core.Graphics.Sprites;

namespace HF09.Stage1.Tutorials {
    public class TS09TutorialIntroAnimation : TutorialState, IHF09IntroListener {
        private HF09Scene1 _Scene1;

        public TS09TutorialIntroAnimation() : base(nameof(TS09TutorialIntroAnimation)) {
        }

        protected override void OnEnter() {
            base.OnEnter();
            HeistUI.Visible = false;
            _Scene1 = GetScene<HF09Scene1>();
            _Scene1.Visible = true;
            var intro = _Scene1.Get<IHF09Intro>();
            intro.RegisterListener(this);
            intro.Visible = true;
            intro.Start();
        }

        public void OnCovered(IHF09Intro intro) {
            HeistUI.Visible = true;
            _Scene1.Get<IStage1Statue>().Visible = true;
            _Scene1.Get<Sprite>("HF09-Stage1-RoofBase").Visible = true;
            HeistUI.SetConfiguration("HF09UIConfig-Stage1");
        }

        public void OnComplete(IHF09Intro intro) {
            EndState = true;
        }
    }
}
