/*
 * Runs a tap-to-accelerate gearbox. Taps on the accelerate hit box step CurrentStage toward
 * MaxStage, and the dial rotation and rev-sound pitch are tweened in step with Progress. Once the
 * last stage is reached, a tap on the change-gear hit box tells the listeners through
 * GearChangeTriggered, and a change-gear tap made too early drops the stage back to zero.
 * IncreaseGear and Reset bring the dial and pitch back and choose which gear digit is shown, and
 * Update shakes the dial harder and more often as Progress grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data;
using Core.Interfaces.Core.Audio;
using HF11.Stage2.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;

namespace HF11.Stage2.Objects
{
    [ObjectTag("HF11F1GearBox")]
    public sealed class F1GearBox : CustomObject, IGearBox, Kraken.Core.Interfaces.IInputListener
    {
        private readonly string _Callbacks;
        private readonly Hitbox _AccelerateHitBox;
        private readonly Sprite _AccelerationSprite;

        private readonly Hitbox _ChangeGearHitBox;
        private readonly Sprite _ChangeGearSprite;

        private readonly HsvShader _Flicker;
        private readonly float _FlickerTime;

        private readonly Sprite _Dial;
        private readonly Sprite _Glow;
        private readonly Tweener _Tweener = new Tweener(true);

        private readonly float _MaxRotation;
        private readonly float _StartingRotation;

        private readonly float _DialDefaultSpeed;
        private readonly float _DialResetSpeed;
        /// <summary>
        /// Set once the stage reaches MaxStage or through SetChangeGearActive, and cleared by
        /// IncreaseGear. It decides which hit box answers in OnMousePress.
        /// </summary>
        private bool _GearChangeAvailable;
        private int _GearIndex = 1;
        private readonly Dictionary<int, Sprite> _GearText;

        private readonly float _DialShakeInterval;
        private float _CurrentShakeTime;
        private readonly float _DialShakePower;
        private int _ShakeDirection = 1;

        [PackageData(Alias = new[] { "MinRevPitch" })] private readonly float _MinRevPitch;
        [PackageData(Alias = new[] { "MaxRevPitch" })] private readonly float _MaxRevPitch;
        private readonly ISoundPlayer _RevSfx;
        private readonly ISoundEffect _SwitchPromptSfx;
        private readonly ISoundEffect _GearFailSfx;

        private readonly List<IGearBoxListener> _Listeners = new List<IGearBoxListener>();
        
        public F1GearBox(ParsedPackage package) : base(package, true)
        {
            _AccelerateHitBox = Get<Hitbox>(Name + "-AccelerateHitBox");
            _AccelerationSprite = Get<Sprite>(Name + "-Left");

            _ChangeGearHitBox = Get<Hitbox>(Name + "-ChangeGearHitBox");
            _ChangeGearSprite = Get<Sprite>(Name + "-Right");

            _Dial = Get<Sprite>(Name + "-Dial");
            _StartingRotation = _Dial.Rotation;
            // Without a MaxRotation value, a full Progress turns the dial to a rotation of pi.
            _MaxRotation = package.TryGetValue("MaxRotation", out float newRotation) ? newRotation : (float)Math.PI;

            _DialDefaultSpeed = GetValue<float>("DialDefaultSpeed");
            _DialResetSpeed = GetValue<float>("DialResetSpeed");

            // Digit sprites are keyed by the number after "-Digit", so "<Name>-Digit3" becomes key
            // 3. A non-numeric suffix makes int.Parse throw, and a repeated number makes
            // ToDictionary throw.
            _GearText = GetAll<Sprite>(s => s.Name.StartsWith(Name + "-Digit")).ToDictionary(s => int.Parse(s.Name.Replace(Name + "-Digit", "")),
                                                                                             s => s);

            _Glow = Get<Sprite>(Name + "-Glow");

            _Flicker = new HsvShader
            {
                HSVOffset = new Vector3(1f, 1f, 1.5f)
            };
            _FlickerTime = package.TryGetValue("FlickerTime", out float newFT) ? newFT : 0.05f;
            _Callbacks = Name + "-Callbacks";

            _DialShakeInterval = GetValue<float>("DialShakeInterval");
            _DialShakePower = GetValue<float>("DialShakePower");

            _RevSfx = Get<ISoundPlayer>(Name + "-RevSfx");
            _SwitchPromptSfx = Get<ISoundEffect>(Name + "-SwitchPromptSfx");
            _GearFailSfx = Get<ISoundEffect>(Name + "-GearFailSfx");

            InputManager.RegisterInputListener(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            InputManager.UnRegisterInputListener(this);
        }

        public override bool CanUpdate() => base.CanUpdate() && Visible;

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _CurrentShakeTime += (float) timeSinceLastUpdate.TotalSeconds;

            // The wait between shakes shrinks with Progress. With a 0.2 s interval and Progress
            // 0.75, the dial shakes once more than 0.05 s has passed, and at Progress 1 it shakes
            // on every update.
            if (_CurrentShakeTime <= _DialShakeInterval * (1f - Progress)) return;
            // At Progress 0 the offset is zero. The sign flips after each shake, so the dial
            // swings back and forth around one rotation.
            float changeBy = (_DialShakePower * Progress) * _ShakeDirection;
            _Dial.Rotation += changeBy;
            _ShakeDirection *= -1;
            _CurrentShakeTime = 0f;
        }

        public void SetChangeGearActive(bool canChangeGear)
        {
            _GearChangeAvailable = canChangeGear;
            _Glow.Visible = _GearChangeAvailable;
        }

        public void IncreaseGear()
        {
            _GearIndex++;
            _GearChangeAvailable = false;
            CurrentStage = 0;
            Progress = 0f;
            foreach (var kvPair in _GearText)
            {
                // Only the digit whose key equals the new index stays visible, so going from gear
                // 1 to 2 hides digit 1 and shows digit 2.
                kvPair.Value.Visible = kvPair.Key == _GearIndex;
            }

            // The dial is tweened back only while the index is below the digit count. With three
            // digits, the step to gear 3 leaves the dial where it is, but the pitch is still
            // tweened back.
            if (_GearIndex < _GearText.Count)
                _Tweener.Tween(_Dial, new { Rotation = _StartingRotation }, _DialResetSpeed);

            _Tweener.Tween(_RevSfx, new { Pitch = _MinRevPitch }, _DialResetSpeed);
        }

        public void SetIdle(bool idle)
        {
            if (idle)
                _RevSfx.Play(AudioService.Channels.Ambient);
            else
                _RevSfx.Stop();
        }

        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;
        }

        #region Input

        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        /// <summary>
        /// Always returns false and leaves shouldConsume false.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            shouldConsume = false;
            // Once a gear change is available, accelerate taps are ignored and the press falls
            // through to the change-gear hit box test.
            if (!_GearChangeAvailable && _AccelerateHitBox.GetGlobalRect().Contains(position))
            {
                // Cancelling the group before scheduling means only the newest tap's timer is left
                // pending to clear the flicker shader.
                TimedCallbackManager.CancelGroup(_Callbacks, true);
                _AccelerationSprite.SetCustomShader(_Flicker);
                new TimedCallback(TimeSpan.FromSeconds(_FlickerTime),
                                  () => { _AccelerationSprite.SetCustomShader(null); }, _Callbacks);

                IncrementStage();
                // With MaxStage 4, the fourth accelerate tap sets the stage to 4 and makes a gear
                // change available.
                _GearChangeAvailable = CurrentStage == MaxStage;

                // Iterating from the end lets a listener deregister itself inside the callback
                // without skipping any other listener.
                for (int i = _Listeners.Count - 1; i >= 0; i--)
                {
                    _Listeners[i].AcceleratorInteracted(this);
                }

                if (_GearChangeAvailable)
                {
                    _SwitchPromptSfx.Play();
                    for (int i = _Listeners.Count - 1; i >= 0; i--)
                    {
                        _Listeners[i].AccelerationComplete(this);
                    }
                }
            }
            else if (_ChangeGearHitBox.GetGlobalRect().Contains(position))
            {
                TimedCallbackManager.CancelGroup(_Callbacks, true);
                _ChangeGearSprite.SetCustomShader(_Flicker);
                new TimedCallback(TimeSpan.FromSeconds(_FlickerTime),
                                  () => { _ChangeGearSprite.SetCustomShader(null); }, _Callbacks);

                // A gear change here only notifies listeners. The gear index and the availability
                // flag change only when IncreaseGear is called.
                if (_GearChangeAvailable)
                {
                    for (int i = _Listeners.Count - 1; i >= 0; i--)
                    {
                        _Listeners[i].GearChangeTriggered(this);
                    }
                }
                else
                {
                    // A premature change-gear tap loses every stage gained so far.
                    CurrentStage = 0;
                    Progress = 0f;
                        
                    _Tweener.Tween(_Dial, new { Rotation = _StartingRotation }, _DialResetSpeed);
                    _Tweener.Tween(_RevSfx, new { Pitch = _MinRevPitch }, _DialResetSpeed);
                    _GearFailSfx.Play();
                }
            }

            return false;
        }

        public void CancelPress(object data = null)
        {

        }

        public bool OnMouseMove(int id, Vector2 position, object data = null) => false;
        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            
        }

        public bool PerformHitTest(Vector2 position) => _AccelerateHitBox.GetGlobalRect().Contains(position) ||
                                                        _ChangeGearHitBox.GetGlobalRect().Contains(position);
        #endregion
        #region IGearBox
        public float Progress { get; set; }
        public int MaxStage { get; set; }
        public int CurrentStage { get; private set; }
        public void IncrementStage()
        {
            // The stage is clamped to MaxStage, which must be above zero for Progress to be a
            // number. With MaxStage 4 and stage 3, Progress is 0.75, so the dial and pitch both
            // head 75% of the way from their start values to their maximums.
            CurrentStage++;
            if (CurrentStage > MaxStage) CurrentStage = MaxStage;
            Progress = (float) CurrentStage / MaxStage;

            // Tweens shorten as Progress rises. At 0.75 they last a quarter of DialDefaultSpeed,
            // and at full Progress they take no time.
            float speed = _DialDefaultSpeed * (1f - Progress);

            _Tweener.Tween(_Dial,
                           new
                           {
                               Rotation = Core.Common.Helper.MathMethods.Lerp(_StartingRotation, _MaxRotation,
                                                                              Progress)
                           }, speed);

            _Tweener.Tween(_RevSfx,
                           new { Pitch = Core.Common.Helper.MathMethods.Lerp(_MinRevPitch, _MaxRevPitch, Progress) }, speed);
        }

        public void Reset()
        {
            // Unlike IncreaseGear, this sets the dial back at once instead of tweening it, shows
            // digit 1, hides the glow and stops the rev sound.
            CurrentStage = 0;
            Progress = 0f;
            _Dial.Rotation = _StartingRotation;
            _GearIndex = 1;

            foreach (var kvPair in _GearText)
            {
                kvPair.Value.Visible = kvPair.Key == _GearIndex;
            }

            SetChangeGearActive(false);
            SetIdle(false);

            _RevSfx.Reset();
        }
        #endregion

        public void RegisterListener(IGearBoxListener listener)
        {
            // Duplicates are ignored, so each listener is notified once per event.
            if (_Listeners.Contains(listener)) return;
            _Listeners.Add(listener);
        }

        public void DeregisterListener(IGearBoxListener listener)
        {
            if (!_Listeners.Contains(listener)) return;
            _Listeners.Remove(listener);
        }
    }
}
