/*
 * Plays the screen transition from the stage 1 scene to the stage 2 scene and advances the music.
 * OnEnter starts the transition and the next track. Once the transition covers the screen,
 * OnScreenCovered swaps which scenes are visible and switches the UI to the stage 2 layout.
 * OnTransitionComplete then ends the state.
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

namespace HF12.Stage2.States
{
    [UnSkippable]
    public class HS12Stage2Transition : HeistState, ITransitionListener
    {
        private ITransition _Transition;
        private HF12Scene1 _FromScene;
        private HF12Scene2 _ToScene;
        private HF12MusicCollection _MusicCollection;
        
        public HS12Stage2Transition() : base("HS12Stage2Transition") { }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            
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

        /// <summary>
        /// Runs while the screen is covered, so the scene swap, hiding the value creator scene, the
        /// resolution offset and the UI configuration change all happen out of view.
        /// </summary>
        public void OnScreenCovered(ITransition transition)
        {
            _FromScene.Visible = false;
            _ToScene.Visible = true;
            GetScene<HF12ValueCreatorScene>().Visible = false;
            HeistAnchor.SetResolutionOffset(-180);
            HeistUI.SetConfiguration("HF12UIConfig-Stage2");
        }

        public void OnTransitionComplete(ITransition transition)
        {
            _Transition.Visible = false;
            this.EndState = true;
        }
    }
}
