/*
 * Moves play from the first scene to the second behind an image transition. OnEnter disables every
 * wheel and starts the transition. When the cover lifts, the scenes swap, the next music track
 * plays and the gearbox begins idling, and the transition's completion ends the state. OnExit
 * applies the stage-2 UI and scene visibility again, so they hold even if the screen-cover
 * callback never ran.
 */
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.States;
using HF11.Scenes;
using HF11.Stage1.Interfaces;
using HF11.Stage1.Objects;



namespace HF11.Stage1.States
{
    public class HS11Stage1TransitionOut : HeistState, IF1ImageTransitionListener
    {
        private HF11Scene1 _FromScene;
        private HF11Scene2 _ToScene;
        private HF11TransitionScene _TransScene;
        private IF1ImageTransition _TransitionImage;

        public HS11Stage1TransitionOut() : base(nameof(HF11HandlerStages.HSStage1TransitionOut))
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _FromScene = GetScene<HF11Scene1>();
            // Wheels are disabled first so no taps register during the transition.
            foreach (var wheel in _FromScene.GetAll<IF1Wheel>())
            {
                wheel.SetActive(false);
                wheel.SetEnabled(false);
            }
            _ToScene = GetScene<HF11Scene2>();
            _TransScene = GetScene<HF11TransitionScene>();
            _TransitionImage = _TransScene.Get<IF1ImageTransition>();
            _TransitionImage.RegisterListener(this);
            _TransScene.Visible = true;
            _TransitionImage.Start();
        }

        protected override void OnExit()
        {
            base.OnExit();
            HeistUI.SetConfiguration("HF11UIConfig-Stage2");
            _TransScene.Visible = false;
            
            _FromScene.Visible = false;
            _ToScene.Visible = true;
            _TransitionImage.DeregisterListener(this);
        }

        public void OnEnterScreenCover(IF1ImageTransition transition)
        {
            // While the image covers the screen the UI switches to its transition configuration.
            HeistUI.SetConfiguration("HF11UIConfig-Transition");
        }

        public void OnExitScreenCover(IF1ImageTransition transition)
        {
            _FromScene.Visible = false;
            _ToScene.Visible = true;
            // The music collection lives in the first scene, so the next track is taken from
            // there.
            _FromScene.Get<HF11MusicCollection>().PlayNext();

            // start idling the gearbox
            _ToScene.Get<HF11.Stage2.Interfaces.IGearBox>().SetIdle(true);
            HeistUI.SetConfiguration("HF11UIConfig-Stage2");
        }

        public void OnTransitionComplete(IF1ImageTransition transition)
        {
            _TransScene.Visible = false;
            EndState = true;
        }
    }
}
