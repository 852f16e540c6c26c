/*
 * Tutorial version of the stage-three transition, marked unskippable. It sets the stage-two UI
 * configuration on entry, runs the screen transition and advances the music. When the screen is
 * covered it switches to the stage-three UI configuration, swaps scene visibility and applies the
 * -180 anchor offset. Completion hides the transition and ends the state; exit also hides it and
 * deregisters.
 */
using Core.Common.Helper;
using Core.Interfaces.Transitions;
using HF12.Scenes;
using HF12.Stage1.Objects;
using HeistCore;
using HeistCore.States;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF12.Stage3.Tutorials
{
    [Core.Common.Attributes.Heist.UnSkippable]
    public class TS12Stage3Transition : TutorialState, ITransitionListener
    {
        private ITransition _Transition;
        private HF12Scene2 _FromScene;
        private HF12Scene3 _ToScene;
        private HF12MusicCollection _MusicCollection;

        public TS12Stage3Transition() : base("TS12Stage3Transition")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // The stage-two UI is set first, so the UI matches the scene that stays visible until
            // the screen is covered.
            HeistUI.SetConfiguration("HF12UIConfig-Stage2");
            HF12TransitionScene scene = GetScene<HF12TransitionScene>();
            _Transition = scene.Get<ITransition>();
            _FromScene = GetScene<HF12Scene2>();
            _ToScene = GetScene<HF12Scene3>();
            _MusicCollection = GetScene<HF12Scene1>().Get<HF12MusicCollection>();

            _Transition.RegisterListener(this);
            _Transition.Visible = true;
            _Transition.Start();
            _MusicCollection.PlayNext();
        }

        protected override void OnExit()
        {
            base.OnExit();
            _Transition.Visible = false;
            _Transition.DeregisterListener(this);
        }

        public void OnScreenCovered(ITransition transition)
        {
            // Unlike HS12Stage3Transition, the UI configuration changes here before the scene
            // swap.
            HeistUI.SetConfiguration("HF12UIConfig-Stage3");
            _FromScene.Visible = false;
            _ToScene.Visible = true;
            HeistAnchor.SetResolutionOffset(-180f);
        }

        public void OnTransitionComplete(ITransition transition)
        {
            _Transition.Visible = false;
            EndState = true;
        }
    }
}
