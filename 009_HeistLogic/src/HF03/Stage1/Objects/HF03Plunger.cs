/*
 * Implements a press-to-charge plunger: each press on its hitbox moves it one step toward
 * MaxPlungerSteps and advances the charge animation in proportion. Listeners get the new progress
 * after each step, and PlungeComplete once the trigger animation has finished. Steps that do not
 * complete the charge make the animation flicker for GlowDuration seconds through an HSV shader. A
 * named timed-callback group makes sure that only the latest glow timer removes the shader. The
 * object registers with InputManager in its constructor and unregisters in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data;
using HF03.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core.GameLogic;

namespace HF03.Stage1.Objects
{
    [ObjectTag("HF03Plunger")]
    public sealed class HF03Plunger : CustomObject, IPlunger, IInputListener
    {
        /// <summary>
        /// Group name for the glow timers, so a new press can cancel the previous press's pending
        /// shader removal.
        /// </summary>
        private const string GLOW_CALLBACKS = "HF03Plunger_GlowCallbacks";

        private readonly AnimSprite _Animation;
        private readonly TimeSpan _ShowGlowDuration;
        private readonly AnimSprite _TriggerAnimation;

        public Rect HitBox => _Hitbox.GetGlobalRect();
        private Hitbox _Hitbox;

        public bool Plunging { get; private set; }

        private HsvShader _Flicker;

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        public int MaxPlungerSteps { get; set; }
        public int CurrentStep { get; private set; }
        public float Progress { get; set; }

        public List<IPlungeListener> Listeners { get; } = new List<IPlungeListener>();


        public HF03Plunger(ParsedPackage package) : base(package)
        {
            _Hitbox = Get<Hitbox>(Name + "-Hitbox");
            // ParentAnchor, start step, step count, draw order (Z, read from the "TouchPriority"
            // value) and input state all come from package values.
            ParentAnchor = Anchor.GetAnchorByName(GetValue<string>(nameof(ParentAnchor)));
            CurrentStep = GetValue<int>(nameof(CurrentStep));
            MaxPlungerSteps = GetValue<int>("MaxSteps");
            Z = GetValue<int>(nameof(TouchPriority));
            InputEnabled = GetValue<bool>(nameof(InputEnabled));

            _Animation = Get<AnimSprite>(Name + "-ChargeAnimation");
            _ShowGlowDuration = TimeSpan.FromSeconds(GetValue<double>("GlowDuration"));

            _TriggerAnimation = Get<AnimSprite>(Name + "-TriggerAnimation");
            
            // Keeps the starting step within 0..MaxPlungerSteps, so a bad package value cannot
            // start the plunger past full charge.
            if (CurrentStep < 0)
            {
                CurrentStep = 0;
            }

            if (CurrentStep > MaxPlungerSteps)
            {
                CurrentStep = MaxPlungerSteps;
            }
            // Registration here means input can arrive as soon as construction finishes; Dispose
            // removes it.
            InputManager.RegisterInputListener(this);

            // The flicker is a shader with a fixed HSV offset, swapped onto the charge animation
            // during the glow.
            _Flicker = new HsvShader
            {
                HSVOffset = new Vector3(1f, 1f, 1.5f)
            };
        }

        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;
        }

        /// <summary>
        /// Returns to the uncharged state: step 0, first frame, no flicker, trigger animation
        /// hidden, and input disabled until SetEnabled(true) is called.
        /// </summary>
        public void Reset()
        {
            Plunging = false;
            Progress = 0;
            CurrentStep = 0;

            _Animation.Visible = true;
            _Animation.CurrentFrame = 0;
            _Animation.Playing = false;
            _Animation.SetCustomShader(null);

            _TriggerAnimation.Visible = false;
            _TriggerAnimation.CurrentFrame = 0;
            _TriggerAnimation.Playing = false;

            SetEnabled(false);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public bool PerformHitTest(Vector2 position)
        {
            return HitBox.Contains(position);
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press is consumed, so it is not passed on to other listeners.
            shouldConsume = true;

            // Once plunging, further presses do nothing and return true.
            if (Plunging) return true;

            IncrementStage();
            // If this press completed the charge, Plunge has already started, so no glow is
            // applied.
            if (Plunging) return false;

            _Animation.SetCustomShader(_Flicker);

            // Cancelling the pending removal restarts the glow timer. Rapid presses keep the
            // flicker on until GlowDuration after the last press.
            TimedCallbackManager.CancelGroup(GLOW_CALLBACKS);
            new TimedCallback(_ShowGlowDuration, () =>
                {
                    _Animation.SetCustomShader(null);
                },
                GLOW_CALLBACKS,
                TimedCallback.CallbackLevel.Game);

            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {

        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return false;
        }

        public void CancelPress(object data = null)
        {

        }

        /// <summary>
        /// Advances one step and clamps it to MaxPlungerSteps. For example, with MaxPlungerSteps 4,
        /// going from step 2 to 3 gives Progress 0.75 and sets the charge animation to 0.75 of
        /// UpperFrameBound.
        /// </summary>
        public void IncrementStage()
        {
            CurrentStep++;
            if (CurrentStep > MaxPlungerSteps)
            {
                CurrentStep = MaxPlungerSteps;
            }

            // The fraction is clamped to 0..1 so Progress and the animation frame stay in range.
            float fraction = (float)CurrentStep / (float)MaxPlungerSteps;
            if (fraction < 0)
            {
                fraction = 0;
            }
            if (fraction > 1)
            {
                fraction = 1;
            }
            Progress = fraction;

            var frame = _Animation.UpperFrameBound;
            _Animation.CurrentFrame = frame * fraction;

            foreach (var listener in Listeners.ToList())
            {
                listener.PlungeProgression(Progress);
            }

            // Reaching the last step disables input and fires Plunge right after listeners have
            // received Progress 1.
            if (CurrentStep >= MaxPlungerSteps)
            {
                SetEnabled(false);
                Plunge();
            }
        }

        /// <summary>
        /// The Plunging flag makes this run once until Reset, whether it is reached from
        /// IncrementStage or called directly.
        /// </summary>
        public void Plunge()
        {
            if (Plunging) return;
            Plunging = true;

            // Clears any pending glow timer before the charge animation is hidden.
            TimedCallbackManager.CancelGroup(GLOW_CALLBACKS, true);
            
            CurrentStep = MaxPlungerSteps;

            _Animation.Visible = false;

            // PlungeComplete is sent only when the trigger animation ends, not when Plunge is
            // called.
            this._TriggerAnimation.AddEndAction(
                (s) =>
                {
                    foreach (var listener in this.Listeners.ToList())
                    {
                        listener.PlungeComplete();
                    }
                },
                true);
            // Restart rewinds the trigger animation so a second plunge after Reset plays it from
            // the start.
            _TriggerAnimation.Restart();
            _TriggerAnimation.Playing = true;
            _TriggerAnimation.Visible = true;
        }

        public void RegisterListener(IPlungeListener listener)
        {
            if (Listeners.Contains(listener)) return;
            Listeners.Add(listener);
        }

        public void DeregisterListener(IPlungeListener listener)
        {
            if (!Listeners.Contains(listener)) return;
            Listeners.Remove(listener);
        }

        public override void Dispose()
        {
            base.Dispose();

            // Unregisters from InputManager so a disposed plunger no longer receives presses, then
            // frees the flicker shader.
            InputManager.UnRegisterInputListener(this);

            _Flicker.Dispose();
        }
    }
}
