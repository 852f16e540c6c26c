/*
 * Plays the screen transition from the stage 1 scene to the stage 2 scene during the tutorial and
 * advances the music. The UI is set to the stage 1 layout on entry. It is switched to the stage 2
 * layout only in OnScreenCovered, together with the scene swap and the resolution offset, so the
 * change happens while the screen is covered. OnTransitionComplete then hides the transition and
 * ends the state.
 */
using Core.Common;
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Transitions;
using HF12.Scenes;
using HF12.Stage1.Objects;
using HeistCore;
using HeistCore.States;
using Kraken.Core;

namespace HF12.Stage2.Tutorials
{
    [UnSkippable]
    public class TS12Stage2Transition : TutorialState, ITransitionListener
    {
        private ITransition _Transition;
        private HF12Scene1 _FromScene;
        private HF12Scene2 _ToScene;
        private HF12MusicCollection _MusicCollection;
        
        public TS12Stage2Transition() : base("TS12Stage2Transition") { }

        protected override void OnEnter()
        {
            base.OnEnter();
            HeistUI.SetConfiguration("HF12UIConfig-Stage1");

            var s = GetScene<HF12TransitionScene>();
            _Transition = s.Get<ITransition>();
            _FromScene = GetScene<HF12Scene1>();
            _ToScene = GetScene<HF12Scene2>();
            // The music collection is held by the stage 1 scene.
            _MusicCollection = _FromScene.Get<HF12MusicCollection>();
            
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
            // The screen is covered here, so the UI layout, the scene visibility and the
            // resolution offset all change out of view.
            HeistUI.SetConfiguration("HF12UIConfig-Stage2");
            _FromScene.Visible = false;
            _ToScene.Visible = true;
            HeistAnchor.SetResolutionOffset(-180);
        }

        public void OnTransitionComplete(ITransition transition)
        {
            _Transition.Visible = false;
            this.EndState = true;
        }
    }
}
