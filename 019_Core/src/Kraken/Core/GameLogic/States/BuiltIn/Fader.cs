/*
 * Runs a timed fade-to-black transition as a temporary game state. A window-sized black sprite
 * fades in over the first third of the time and stays opaque through the middle third. The state
 * and scene swap happens once, on the first update past the first third, and the sprite fades out
 * over the last third. Input stays locked from entry until disposal.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.Input;

namespace Kraken.Core.GameLogic.States.BuiltIn
{
    public sealed class Fader : GameState
    {
        private readonly float _InitalAlpha;
        private readonly List<Scene> _ScenesToHide = new List<Scene>();
        private readonly List<Scene> _ScenesToShow = new List<Scene>();
        private readonly GameState _StateToEnter;
        private readonly GameState _StateToLeave;
        private readonly int _WindowID;
        private Sprite _FaderSprite;
        private TimeSpan _RemainingFadeTime;
        private bool _SwitchPerformed;
        private TimeSpan _TimeToTake;

        /// <summary>
        /// Both states may be null, and a null scene list leaves the matching list empty. windowID
        /// picks the window whose target size the sprite covers.
        /// </summary>
        public Fader(GameState stateToLeave, GameState stateToEnter, TimeSpan timeForFade, IEnumerable<Scene> scenesToHide = null, IEnumerable<Scene> scenesToShow = null, float initialAlpha = 0f,int windowID = 0) : base("Fader", true)
        {
            _WindowID = windowID;
            _InitalAlpha = initialAlpha;
            _StateToLeave = stateToLeave;
            _StateToEnter = stateToEnter;

            if (scenesToHide != null)
                _ScenesToHide.AddRange(scenesToHide);

            if (scenesToShow != null)
                _ScenesToShow.AddRange(scenesToShow);

            _TimeToTake = timeForFade;
        }

        protected override void OnEnter()
        {
            GameStateService.RegisterGameState(this, StateName);

            IWindowInstance window = GraphicsManager.GetWindow(_WindowID);
            _RemainingFadeTime = _TimeToTake;
            _FaderSprite = new Sprite(int.MaxValue, "System/BlackPixel", window.GetTargetSize().X, window.GetTargetSize().Y, true)
            {
                Width = window.GetTargetSize().Width,
                Height = window.GetTargetSize().Height,
                Alpha = _InitalAlpha,
                Name = "testmark",
                Visible = true
            };
            _SwitchPerformed = false;
            EventsService.HookEvent(Events.Defined.Graphics.WindowCanvasOffsetChanged, WindowCanvasOffsetChanged);
            // Called once directly so the sprite is sized to the current target before any offset
            // change arrives.
            WindowCanvasOffsetChanged(null);

            // Pending input is cleared so nothing queued before the fade acts during it.
            InputManager.ToggleInputLock(true);
            InputManager.ClearInput();
        }

        private void WindowCanvasOffsetChanged(object data)
        {
            if (_FaderSprite == null)
                return;

            IWindowInstance window = GraphicsManager.GetWindow(_WindowID);
            if (window == null)
                return;

            _FaderSprite.Width = window.GetTargetSize().Width;
            _FaderSprite.Height = window.GetTargetSize().Height;
        }

        protected override void OnExit()
        {
            Dispose();
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            _RemainingFadeTime -= timeSinceUpdate;

            // Progress goes past 1 once the remaining time turns negative. For example, with 3 s
            // total and 2.4 s elapsed, progress is 0.8 and the phase is 2.
            float fadeProgress = 1 - ((float) _RemainingFadeTime.Ticks / _TimeToTake.Ticks);
            int fadePhase = (int)(fadeProgress * 3f);

            switch (fadePhase)
            {
                case 0:
                    // Alpha rises with three times the progress but never drops below the initial
                    // alpha. Phase 1 has no case, so the sprite holds full opacity.
                    _FaderSprite.Alpha = UsefulThings.Clamp(fadeProgress * 3f, _InitalAlpha, 1f);
                    break;

                case 2:
                case 3:
                    // At progress 0.8, alpha is 3 - 2.4 = 0.6, and it reaches 0 at progress 1.
                    _FaderSprite.Alpha = UsefulThings.Clamp(3f - (fadeProgress * 3f), 0f, 1f);
                    break;
            }
            
            // Runs once, on the first update at or past one third of the time, even if that update
            // jumps straight to phase 2. The forced alpha of 1 then wins for that frame.
            if (fadePhase >= 1 && !_SwitchPerformed)
            {
                _FaderSprite.Alpha = 1f;
                _SwitchPerformed = true;

                if (_StateToLeave != null)
                    GameStateService.ExitState(_StateToLeave);

                foreach (Scene scene in _ScenesToHide)
                    scene.Visible = false;

                foreach (Scene scene in _ScenesToShow)
                    scene.Visible = true;

                if(_StateToEnter!=null)
                    GameStateService.StartState(_StateToEnter);
            }

            // The fader removes itself once the full time has passed, and it skips the base update
            // on that frame.
            if (fadeProgress > 1)
            {
                GameStateService.ExitState(this);
                return;
            }

            base.Update(timeSinceUpdate);
        }

        public override void Dispose()
        {
            base.Dispose();

            // The state to enter is disposed only when the fader ends with time still remaining.
            if (_RemainingFadeTime > TimeSpan.Zero)
                _StateToEnter?.Dispose();

            _FaderSprite?.Dispose();
            _FaderSprite = null;
          
            if(EventsService.IsEventRegistered(Events.Defined.Graphics.WindowCanvasOffsetChanged))
                EventsService.UnHookEvent(Events.Defined.Graphics.WindowCanvasOffsetChanged, WindowCanvasOffsetChanged);
            // Releases the input lock taken in OnEnter.
            InputManager.ToggleInputLock(false);
        }
    }
}
