/*
 * Moves the tutorial from scene one to scene two behind a full-screen image transition. On entry
 * it switches the UI configuration, deactivates and disables every wheel in scene one, registers
 * itself with the transition image and starts it. The image reports three points: when it covers
 * the screen, when it uncovers, and when it finishes. At uncover the visible scenes are swapped,
 * the progress bar is reset, the music advances and the gearbox goes idle; at completion the state
 * ends. OnExit repeats the scene swap, the reset and the final UI configuration, so these hold
 * even if the state is left before the callbacks run.
 */
using HeistCore.States;
using HF11.Scenes;
using HF11.Stage1.Interfaces;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Heist.UI.ProgressBar;
using HF11.Stage1.Objects;
using HF11.Stage2.Interfaces;

namespace HF11.Stage1.Tutorial
{
    [UnSkippable]
    public class TS11Stage1TransitionOut : TutorialState, IF1ImageTransitionListener
    {
        #region Fields
        
        private HF11TransitionScene _TransScene;
        private HF11Scene1 _FromScene;
        private HF11Scene2 _ToScene;

        private IF1ImageTransition _TransitionImage;

        #endregion

        #region Constructor
        
        public TS11Stage1TransitionOut() : base("TS11Stage2Transition")
        { }

        #endregion

        #region TutorialState
        
        protected override void OnEnter()
        {
            base.OnEnter();

            HeistUI.SetConfiguration("HF11UIConfig-Stage2");
            _FromScene = GetScene<HF11Scene1>();
            // The wheels are shut off before the transition starts, so scene one stays inert while
            // it is covered.
            foreach (var wheel in _FromScene.GetAll<IF1Wheel>())
            {
                wheel.SetActive(false);
                wheel.SetEnabled(false);
            }
            _ToScene = GetScene<HF11Scene2>();
            _TransScene = GetScene<HF11TransitionScene>();
            
            _TransitionImage = _TransScene.Get<IF1ImageTransition>();
            // Registering before Start means the listener is in place for the first transition
            // event.
            _TransitionImage.RegisterListener(this);
            _TransScene.Visible = true;
            _TransitionImage.Start();
        }

        protected override void OnExit()
        {
            base.OnExit();
            GetUIComponent<IHFUIProgressBar>().Reset();
            _TransScene.Visible = false;
            _FromScene.Visible = false;
            _ToScene.Visible = true;
            HeistUI.SetConfiguration("HF11UIConfig-TutorialStage2");
            // Deregistering keeps later transition events from reaching this state after it has
            // ended.
            _TransitionImage.DeregisterListener(this);
        }

        #endregion
        
        #region IF1ImageTransitionListener
        
        public void OnEnterScreenCover(IF1ImageTransition transition)
        {
            // This configuration applies only while the image covers the screen. OnExitScreenCover
            // replaces it.
            HeistUI.SetConfiguration("HF11UIConfig-Transition");
        }

        public void OnExitScreenCover(IF1ImageTransition transition)
        {
            GetUIComponent<IHFUIProgressBar>().Reset();
            _FromScene.Visible = false;
            _ToScene.Visible = true;
            // PlayNext is called on scene one's music collection, so the track changes at the
            // moment scene one is hidden.
            _FromScene.Get<HF11MusicCollection>().PlayNext();
            _ToScene.Get<IGearBox>().SetIdle(true);
            
            HeistUI.SetConfiguration("HF11UIConfig-TutorialStage2");
        }

        public void OnTransitionComplete(IF1ImageTransition transition)
        {
            _TransScene.Visible = false;
            EndState = true;
        }

        #endregion
    }
}
