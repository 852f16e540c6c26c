/*
 * A tappable wheel-and-drill object. Intro slides both sprites into place, and when the drill
 * lands it starts a random wobble loop and tells listeners the intro is complete. Each press
 * counts one stage toward MaxStage, plays the air-gun sound, flickers the wheel with an HSV shader
 * and reports progress. Reaching MaxStage stops the wobble, plays the attached sound and reports
 * completion. Reset hides the sprites, cancels tweens and zeroes the stage count, and the object
 * registers with the input manager when built and unregisters on Dispose.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Interaction;
using HF11.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF11.Stage1.Objects
{
    [ObjectTag(nameof(HF11F1Wheel))]
    public sealed class HF11F1Wheel : CustomObject, IF1Wheel, IInputListener
    {
        /// <summary>
        /// One generator shared by all wheels and seeded from the tick count, so wobble paths
        /// differ between runs.
        /// </summary>
        private static readonly Random _Random = new Random(Environment.TickCount);
        /// <summary>
        /// Owns every tween on both sprites; Reset cancels them by target and Dispose disposes the
        /// tweener.
        /// </summary>
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly HsvShader _FlickerShader;
        private readonly TimeSpan _FlickerDuration;
        /// <summary>
        /// Group name for the flicker's timed callbacks, unique per object because it includes
        /// Name, so cancelling one wheel's flicker leaves other wheels alone.
        /// </summary>
        private readonly string _FlickerCallbackGroup;

        private readonly Sprite _Wheel;
        private readonly Sprite _Drill;

        private readonly Vector2 _IntroMoveBy;
        private readonly float _IntroDuration;
        private readonly Func<float, float> _IntroEase;

        /// <summary>
        /// Resting wheel offset captured from the package layout; Intro and Reset position the
        /// wheel relative to it.
        /// </summary>
        private Vector2 _WheelTargetOffset;

        private readonly float _DrillIntroDelay;
        private readonly Vector2 _DrillTargetOffset;
        private readonly Vector2 _DrillWobble;
        private readonly float _DrillWobbleTime;
        /// <summary>
        /// Gate for the wobble loop: WobbleDrill reschedules itself only while this is true, and
        /// the final press clears it.
        /// </summary>
        private bool _DrillWobbling;
        
        private readonly ISoundEffect _AttachedSfx;
        private readonly ISoundEffect _AirGunSfx;

        private readonly List<IF1WheelListener> _Listeners = new List<IF1WheelListener>();

        private readonly Hitbox _HitBox;

        private bool _Active;

        public HF11F1Wheel(ParsedPackage package) : base(package, true, false)
        {
            // Child sprites, sounds and the hitbox are looked up by the object name plus a fixed
            // suffix, so the package must name them that way.
            _Wheel = Get<Sprite>($"{Name}-Wheel");
            _WheelTargetOffset = _Wheel.Offset;
            _Drill = Get<Sprite>($"{Name}-Drill");
            _DrillTargetOffset = _Drill.Offset;

            _IntroMoveBy = GetValue<Vector2>("IntroMoveBy");
            _IntroDuration = GetValue<float>("IntroDuration");
            _IntroEase = GetValue<Func<float, float>>("IntroEase");
            _DrillIntroDelay = GetValue<float>("DrillIntroDelay");

            _DrillWobble = GetValue<Vector2>("DrillWobble");
            _DrillWobbleTime = GetValue<float>("DrillWobble-Time");

            _AttachedSfx = Get<ISoundEffect>($"{Name}-AttachedSfx");
            _AirGunSfx = Get<ISoundEffect>($"{Name}-AirGunSfx");

            _HitBox = Get<Hitbox>($"{Name}-Hitbox");

            _FlickerShader = new HsvShader
            {
                HSVOffset = GetValue<Vector3>("HSVShaderOffset"),
            };
            // FlickerDuration is read from the package as milliseconds.
            _FlickerDuration = TimeSpan.FromMilliseconds(GetValue<float>("FlickerDuration"));
            _FlickerCallbackGroup = $"{Name}_Flicker_Callbacks";

            InputManager.RegisterInputListener(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            InputManager.UnRegisterInputListener(this);
            _Tweener.Dispose();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public Rect HitBox => _HitBox.GetGlobalRect();

        /// <summary>
        /// Marks the wheel as active but does not allow user input
        /// </summary>
        public void SetActive(bool active)
        {
            _Active = active;
        }

        /// <summary>
        /// Sets input enabled on the wheel allowing the player to interact with the wheel
        /// </summary>
        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;
        }
        
        public void Intro()
        {
            // Both sprites start IntroMoveBy short of their resting offsets and tween back, e.g. a
            // target of (100,0) with IntroMoveBy (0,50) starts at (100,-50).
            _Wheel.Offset = _WheelTargetOffset - _IntroMoveBy;
            _Wheel.Visible = true;
            _Drill.Offset = _DrillTargetOffset - _IntroMoveBy;
            _Drill.Visible = true;
            _Tweener.Tween(_Wheel, new {Offset = _WheelTargetOffset}, _IntroDuration)
                .Ease(_IntroEase);
            // The drill tween waits DrillIntroDelay before moving, and only its completion starts
            // the wobble and fires IntroComplete, so listeners hear from the wheel once the drill
            // has landed.
            _Tweener.Tween(_Drill, new {Offset = _DrillTargetOffset}, _IntroDuration, _DrillIntroDelay)
                .Ease(_IntroEase)
                .OnComplete(() =>
                {
                    _DrillWobbling = true;
                    WobbleDrill();
                    // Listeners are walked backwards so that one deregistering during its callback
                    // does not cause another to be skipped.
                    for (int i = _Listeners.Count - 1; i >= 0; i--)
                    {
                        _Listeners[i].IntroComplete(this);
                    }
                });
        }

        private void WobbleDrill()
        {
            int Invert()
            {
                // Next(100) yields 0 to 99 and only 51 to 99 give +1, so the sign is positive
                // slightly less than half the time.
                return _Random.Next(100) > 50 ? 1 : -1;
            }
            if (!_DrillWobbling)
            {
                return;
            }
            // Each axis gets an offset within plus or minus the wobble amount around the resting
            // drill offset; e.g. DrillWobble (4,2) adds anything from (-4,-2) to (4,2).
            var newPos = _DrillTargetOffset + new Vector2((float)_Random.NextDouble() * _DrillWobble.X * Invert(),
                (float)_Random.NextDouble() * _DrillWobble.Y * Invert());
            // Completing one wobble tween starts the next, forming a loop that ends only when
            // _DrillWobbling is false at the check above.
            _Tweener.Tween(_Drill, new {Offset = newPos}, _DrillWobbleTime)
                .OnComplete(WobbleDrill);
        }

        /// <summary>
        ///  resets the object to its state
        /// </summary>
        public void Reset()
        {
            SetEnabled(false);
            SetActive(false);
            // Cancelling first stops running intro or wobble tweens from overwriting the offsets
            // set below.
            _Tweener.TargetCancel(_Wheel);
            _Tweener.TargetCancel(_Drill);
            _Wheel.Offset = _WheelTargetOffset + _IntroMoveBy;
            _Wheel.Visible = false;
            _Drill.Offset = _DrillTargetOffset + _IntroMoveBy;
            _Drill.Visible = false;
            CurrentStage = 0;
            Progress = 0;
        }

        /// <summary>
        ///  The progress of the stagable's current stage (0-1)
        /// </summary>
        public float Progress { get; set; }
        /// <summary>
        /// The maximum number of stages this wheel can have
        /// </summary>
        public int MaxStage { get; set; }
        /// <summary>
        /// The current stage the wheel is at
        /// </summary>
        public int CurrentStage { get; private set; }

        /// <summary>
        /// Increment the progress of the gear
        /// </summary>
        public void IncrementStage()
        {
            CurrentStage++;
            if (CurrentStage > MaxStage)
            {
                CurrentStage = MaxStage;
            }

            // Progress is the fraction of stages done; e.g. MaxStage 4 after three presses gives
            // 3/4 = 0.75. The clamp above holds CurrentStage at MaxStage on later presses.
            Progress = (float)CurrentStage / MaxStage;
        }

        /// <summary>
        /// Player is allowed to interact with the wheel
        /// </summary>
        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = true;
            IncrementStage();

            // The sound starts only when idle, so rapid taps do not stack copies.
            if (!_AirGunSfx.IsPlaying())
            {
                _AirGunSfx.Play();
            }

            // Cancelling the previous flicker's pending callbacks before applying a new one lets
            // each tap restart the flicker for its full duration.
            TimedCallbackManager.CancelGroup(_FlickerCallbackGroup, false);
            SpriteExtensions.ApplyTimedShader(_Wheel, _FlickerShader, _FlickerDuration, _FlickerCallbackGroup);
            
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].ProgressUpdated(this);
            }

            // Completion is checked after listeners receive the progress update, so they see
            // Progress 1 before Completed.
            if (CurrentStage == MaxStage)
            {
                _DrillWobbling = false;
                if (_AirGunSfx.IsPlaying())
                {
                    _AirGunSfx.Stop();
                }
                _AttachedSfx.Play();
                foreach (var listener in _Listeners)
                {
                    listener.Completed(this);
                }
            }

            return false;
        }

        public void CancelPress(object data = null)
        {
            //We have no items to run logic for.
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            // we have no moving logic
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            // we have no release logic
        }

        public bool PerformHitTest(Vector2 position)
        {
            // Uses the hitbox's global rectangle, which the HitBox property recomputes on each
            // call.
            return HitBox.Contains(position);
        }

        public void RegisterListener(IF1WheelListener listener)
        {
            // Duplicates are ignored, so each listener is notified once per event.
            if (_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Add(listener);
        }

        public void DeregisterListener(IF1WheelListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                return;
            }

            _Listeners.Remove(listener);
        }
    }
}
