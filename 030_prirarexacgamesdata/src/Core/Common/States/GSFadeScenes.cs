/*
 * A game state that crossfades between two scenes. Entering it starts a FadeScene, the scenes are
 * swapped at the fade's cover point, and the state ends when the fade reports completion.
 */
using System;
using Core.Common.Scenes;
using Core.Data.GameEvents;
using Kraken.Core;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace Core.Common.States {
    public class GSFadeScenes : BaseState {
        readonly Scene _FadeFrom;
        readonly Scene _FadeTo;

        FadeScene       _FadeScene;
        readonly TimeSpan    _FadeTime;
        
        public GSFadeScenes(Scene fadeFrom, Scene fadeTo, TimeSpan fadeTime) : base("GSFadeScenes") {
            this._FadeFrom = fadeFrom;
            this._FadeTo   = fadeTo;
            this._FadeTime = fadeTime;
        }
        
        
        protected override void OnEnter() {
            base.OnEnter();
            this._FadeScene = new FadeScene();
            this._FadeScene.StartFade(this.OnCover, this.OnComplete, this._FadeTime);
        }

        /// <summary>
        /// Hides the old scene and shows the new one while the fade covers the screen; subclasses
        /// can override this to do more at that moment.
        /// </summary>
        protected virtual void OnCover()
        {
            this._FadeFrom.Visible = false;
            this._FadeTo.Visible   = true;
        }

        /// <summary>
        /// Marks the state as finished once the fade completes.
        /// </summary>
        private void OnComplete() { this.EndState = true; }
        /// <summary>
        /// Also disposes the fade in case the state is disposed mid-fade; nulling the field keeps a
        /// second Dispose from touching it again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this._FadeScene?.Dispose();
            this._FadeScene = null;
        }
    }
}
