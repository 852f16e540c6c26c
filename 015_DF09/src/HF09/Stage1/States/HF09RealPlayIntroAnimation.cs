/*
 * First real-play state. It hides the UI and the other stage scenes, shows the first scene and
 * starts its intro with itself registered as a listener. When the intro reports the screen is
 * covered, the UI, statue and roof are revealed behind the black overlay and the stage UI
 * configuration is applied. When the intro completes, the state ends.
 */
using HeistCore.States;
using HF09.Scenes;
using Kraken.Core.Graphics.Sprites;
using HF09.Stage1.Interfaces;
using Core.Common.Helper;

namespace HF09.Stage1.States
{
    public class HF09RealPlayIntroAnimation : HeistState, IHF09IntroListener
    {
        public HF09RealPlayIntroAnimation() : base(nameof(HF09RealPlayIntroAnimation))
        {
        }

        private HF09Scene1 _Scene1;

        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.Visible = false;
            GetScene<HF09Scene2>().Visible = false;
            GetScene<HF09Scene3>().Visible = false;
            
            _Scene1 = GetScene<HF09Scene1>();
            _Scene1.Visible = true;

            IHF09Intro hF09Intro = _Scene1.Get<IHF09Intro>();
            hF09Intro.RegisterListener(this);
            hF09Intro.Visible = true;
            hF09Intro.Start();
        }

        public void OnCovered(IHF09Intro intro)
        {
            HeistUI.Visible = true;

            _Scene1.Get<IStage1Statue>().Visible = true;
            _Scene1.Get<Sprite>("HF09-Stage1-RoofBase").Visible = true;

            HeistUI.SetConfiguration(nameof(HF09) + "UIConfig-" + nameof(Stage1));
        }

        public void OnComplete(IHF09Intro intro)
        {
            EndState = true;
        }
    }
}
