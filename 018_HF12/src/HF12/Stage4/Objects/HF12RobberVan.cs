/*
 * Drives the getaway van, a custom object tagged HF12RobberVan whose emitters follow a shared
 * anchor. While active, Update turns both wheels. Unless acceleration is ignored, it also moves
 * the anchor horizontally by the current speed, clamped between the rest and max positions.
 * Accelerate sets a forward speed for a duration, after which a timed callback swaps in the
 * Deceleration value. Hit starts note and coin particles and shunts the body. SetActive starts or
 * stops the idle sound and the body vibration, and Reset also returns the anchor to rest.
 */
using System;
using System.Linq;
using HF12.Stage4.Interfaces;
using Kraken.Core.GameLogic;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Layout;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Kraken.Core.Language;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites.Effects;

namespace HF12.Stage4.Objects
{
    [ObjectTag("HF12RobberVan")]
    public class HF12RobberVan : CustomObject, IRobberVan
    {
        const string ACCELERATE_CALLBACK = "HF12RobberVan_Accelerate_Callback";
        

        readonly Anchor _Anchor;
        readonly Sprite _Body;
        readonly Sprite _RearWheel;
        readonly Sprite _FrontWheel;
        readonly CpuParticleSystem _NoteEmitter;
        readonly CpuParticleSystem _CoinEmitter;

        /// <summary>
        /// _Active gates all of Update, and _IgnoreAcceleration freezes only the position.
        /// _Acceleration is the current horizontal speed per second: Accelerate sets it, and the
        /// Accelerate timer replaces it with Deceleration.
        /// </summary>
        bool _Active;
        bool _IgnoreAcceleration;
        float _Acceleration;

        readonly Tweener _Tweener = new Tweener(true);

        readonly ISoundEffect _AccelerateSfx;
        readonly ISoundEffect _HitSfx;
        readonly ISoundEffect _IdleSfx;

        #region Parameters
        [PackageData(Alias = new[] { "BodyVibrationSpeed" })]
        float _BodyVibrationSpeed;

        [PackageData(Alias = new[] { "BodyVibrateHeight" })]
        float _BodyVibrateHeight;

        [PackageData(Alias = new[] { "WheelDirection" })]
        int _WheelDirection;

        [PackageData(Alias = new[] { "WheelTurnSpeed" })]
        float _WheelTurnSpeed;

        [PackageData(Alias = new[] { "ShuntAmount" })]
        float _ShuntAmount;

        [PackageData(Alias = new[] { "ShuntDuration" })]
        float _ShuntDuration;

        [PackageData(Alias = new[] { "Deceleration" })]
        float _Deceleration;

        [PackageData(Alias = new[] { "RestPosition" })]
        Vector2 _RestPosition;

        [PackageData(Alias = new[] { "MaxPosition" })]
        Vector2 _MaxPosition;
        #endregion

        public HF12RobberVan(ParsedPackage package) : base(package)
        {
            // Every part is looked up by the object's Name plus a fixed suffix.
            _Anchor = Anchor.GetAnchorByName($"{Name}-Anchor");
            _RearWheel = Get<Sprite>($"{Name}-RearWheelSprite");
            _FrontWheel = Get<Sprite>($"{Name}-FrontWheelSprite");
            _Body = Get<Sprite>($"{Name}-BodySprite");
            _Body.RotationOrigin = _Body.RotationOrigin;

            _AccelerateSfx = Get<ISoundEffect>($"{Name}-AccelerateSfx");
            _HitSfx = Get<ISoundEffect>($"{Name}-HitSfx");
            _IdleSfx = Get<ISoundEffect>($"{Name}-IdleSfx");

            // Both emitters are parented to the anchor at the same ParticleOffset, so they follow
            // the van as it moves.
            Vector2 offset = GetValue<Vector2>("ParticleOffset");

            _NoteEmitter = Get<CpuParticleSystem>($"{Name}-NoteEmitter");
            _NoteEmitter.ParentAnchor = _Anchor;
            _NoteEmitter.Offset = offset;
            _CoinEmitter = Get<CpuParticleSystem>($"{Name}-CoinEmitter");
            _CoinEmitter.ParentAnchor = _Anchor;
            _CoinEmitter.Offset = offset;
        }

        /// <summary>
        /// Gives the fraction of the rest-to-max span the van has covered. With rest X 100, max X
        /// 500 and the anchor at X 300, the result is 0.5. It is 0 at rest and 1 at max.
        /// </summary>
        public float DistanceToMax => (_Anchor.Offset.X-_RestPosition.X) /(_MaxPosition.X - _RestPosition.X);
        public Vector2 GetPosition => _Anchor.GetAbsolutePosition();

        public void SetActive(bool active)
        {
            _Active = active; 

            // Deactivating cancels the deceleration timer and every tween on the body, which stops
            // the vibration and any shunt in progress.
            if (!active) {
                TimedCallbackManager.CancelGroup(ACCELERATE_CALLBACK);
                _Tweener.TargetCancel(_Body);
                _IdleSfx.Stop();
            }
            else
            {
                _IdleSfx.Play();
                StartChassisVibrations();
            }
        }

        public void SetIdleAudioActive(bool active)
        {
            if(active)
                _IdleSfx.Play();
            else
                _IdleSfx.Stop();
        }

        public void Accelerate(float amount, TimeSpan duration)
        {
            // The amount scales the whole track width. For example, an amount of 0.25 on a
            // 400-unit span sets a speed of 100 units per second in Update.
            float force = (_MaxPosition.X-_RestPosition.X) * amount;
            // Cancelling the previous timer makes a new call restart the duration. Otherwise an
            // older timer could switch to deceleration early.
            TimedCallbackManager.CancelGroup(ACCELERATE_CALLBACK);
            _Acceleration = force;

            // An acceleration sound that is already playing keeps running instead of restarting on
            // repeated calls.
            if (!_AccelerateSfx.IsPlaying())
                _AccelerateSfx.Play();

            // After the duration the speed becomes the Deceleration parameter, which Update
            // applies per second just as it applies the accelerate speed.
            new TimedCallback(duration, () => _Acceleration = _Deceleration, ACCELERATE_CALLBACK);
        }

        /// <summary>
        /// While this is set, Update still turns the wheels but leaves the anchor where it is.
        /// </summary>
        public void IgnoreAcceleration(bool ignore)
        {
            _IgnoreAcceleration = ignore;
        }

        public void Hit()
        {
            _NoteEmitter.Emitting = true;
            _CoinEmitter.Emitting = true;
            _HitSfx.Play();
            // The body tweens to an X of ShuntAmount with an elastic ease, and the completion
            // handler switches both emitters off.
            _Tweener.Tween(_Body, new { X = _ShuntAmount }, _ShuntDuration).Ease(Ease.ElasticOut).Reverse().OnComplete(() => { _NoteEmitter.Emitting = false; _CoinEmitter.Emitting = false; });
        }

        void StartChassisVibrations()
        {
            // The target is this object's YOffset plus BodyVibrateHeight. Repeat and Reflect keep
            // the body bobbing until SetActive(false) cancels the tweens on the body.
            _Tweener.Tween(_Body, new { Y = YOffset + _BodyVibrateHeight }, _BodyVibrationSpeed).Ease(Ease.BackOut).Repeat().Reflect();
        }

        /// <summary>
        /// Every change is scaled by the elapsed seconds, so speeds are per second whatever the
        /// frame rate.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (!_Active)
                return;
            
            // Both wheels turn by the same amount, and the sign of WheelDirection sets the spin
            // direction.
            _FrontWheel.Rotation += _WheelDirection * _WheelTurnSpeed * (float)timeSinceLastUpdate.TotalSeconds;
            _RearWheel.Rotation += _WheelDirection * _WheelTurnSpeed * (float)timeSinceLastUpdate.TotalSeconds;

            if (_IgnoreAcceleration)
                return;

            _Anchor.XOffset += _Acceleration * (float)timeSinceLastUpdate.TotalSeconds;
            // Overshooting max snaps the whole position, X and Y, to MaxPosition, and reaching or
            // passing rest snaps it to RestPosition. For example, with rest X 100, a speed of -50
            // and X at 120, a 0.5 second frame lands on 95 and is pulled back to 100.
            if (_Anchor.XOffset > _MaxPosition.X)
            {
                _Anchor.Position = _MaxPosition;
            }
            else if(_Anchor.XOffset <= _RestPosition.X)
            {
                _Anchor.Position = _RestPosition;
            }
        }

        public void Reset()
        {
            SetActive(false);
            TimedCallbackManager.CancelGroup(ACCELERATE_CALLBACK);
            // Setting Offset directly returns the van to rest even when it was stopped away from
            // that position.
            _Anchor.Offset = _RestPosition;
        }
        public override void Dispose()
        {
            base.Dispose();
            SetActive(false);
            TimedCallbackManager.CancelGroup(ACCELERATE_CALLBACK);
            _Tweener.TargetCancel(_Body);
            _Tweener.Dispose();
        }
    }
}
