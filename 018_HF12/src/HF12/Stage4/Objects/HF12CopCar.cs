/*
 * Animates a cop car made of a bobbing body, two wheels that spin while active, a child siren, and
 * an anchor whose offset moves the car. Outside code drives a ram sequence in steps. RamAttempt
 * moves the anchor to MaxPosition and then asks listeners to evaluate the ram. CompleteRam closes
 * in on a target and reports completion, and ReturnToRest moves back to RestPosition and reports
 * arrival. Reset snaps the anchor back and deactivates everything without notifying listeners.
 */
using HF12.Stage4.Interfaces;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Layout;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Graphics.Glide;

namespace HF12.Stage4.Objects
{
    [ObjectTag("HF12CopCar")]
    public class HF12CopCar : CustomObject, ICopCar
    {
        private readonly Anchor _Anchor;
        private readonly Sprite _Body;

        private readonly Sprite _RearWheel;
        private readonly Sprite _FrontWheel;

        private readonly HF12CopCarSiren _Siren;

        private readonly List<ICopCarListener> _Listeners = new List<ICopCarListener>();
        private readonly Tweener _Tweener = new Tweener();

        [PackageData(Alias = new string[] { "BodyVibrationSpeed" })]
        private float _BodyVibrationSpeed;
        [PackageData(Alias = new string[] { "BodyVibrateHeight" })]
        private float _BodyVibrateHeight;

        [PackageData(Alias = new string[] { "WheelDirection" })]
        private int _WheelDirection;
        [PackageData(Alias = new string[] { "WheelTurnSpeed" })]
        private float _WheelTurnSpeed;

        [PackageData(Alias = new string[] { "ShuntAmount" })]
        private float _ShuntAmount;
        [PackageData(Alias = new string[] { "ShuntDuration" })]
        private float _ShuntDuration;

        [PackageData(Alias = new string[] { "RamCloseDuration" })]
        private float _RamCloseDuration;

        [PackageData(Alias = new string[] { "ResetDuration" })]
        private float _ResetDuration;

        [PackageData(Alias = new string[] { "RestPosition" })]
        private OpenTK.Vector2 _RestPosition;
        [PackageData(Alias = new string[] { "MaxPosition" })]
        private OpenTK.Vector2 _MaxPosition;

        private float _RamDuration;

        private bool _Active;

        public HF12CopCar(ParsedPackage package)
            : base(package, true, false) 
        {
            this._Anchor = Anchor.GetAnchorByName(this.Name + "-Anchor", true);
            this._RearWheel = this.Get<Sprite>(this.Name + "-RearWheelSprite");
            this._FrontWheel = this.Get<Sprite>(this.Name + "-FrontWheelSprite");
            this._Siren = this.Get<HF12CopCarSiren>();

            this._Body = this.Get<Sprite>(this.Name + "-BodySprite");
            this._Body.RotationOrigin = this._Body.RotationOrigin;

        }
        
        public void SetActive(bool active)
        {
            // _Active gates the wheel rotation in Update.
            this._Active = active;

            this._Siren.SetActive(active);

            if (active)
            {
                this.StartChassisVibrations();
            }
            else
            {
                // Only the body tween is cancelled here, so an anchor movement already under way
                // keeps running.
                this._Tweener.TargetCancel(this._Body);
            }
        }

        public void SetIdleAudioActive(bool active)
        {
            this._Siren.SetIdleAudioActive(active);
        }

        private void StartChassisVibrations()
        {
            // Tweens the body's YOffset to this object's YOffset plus _BodyVibrateHeight over
            // _BodyVibrationSpeed seconds with BackOut easing. Repeat and Reflect make it bob up
            // and back down indefinitely.
            this._Tweener.Tween(this._Body, new { YOffset = this.YOffset + this._BodyVibrateHeight }, this._BodyVibrationSpeed).Ease(Kraken.Core.Graphics.Glide.Ease.BackOut).Repeat().Reflect();
        }
        public void RamAttempt(TimeSpan duration)
        {
            // The caller supplies the duration rather than the package. Listeners are called in
            // reverse so they can deregister during the callback.
            this._Tweener.
            Tween(this._Anchor, new { Offset = this._MaxPosition }, (float)duration.TotalSeconds)
                .OnComplete(() =>
                {
                    for (var i = this._Listeners.Count - 1; i >= 0; i--)
                        this._Listeners[i].OnCopCarRamEvaluate();
                });
        }

        public void CompleteRam(OpenTK.Vector2 target)
        {
            // The new offset X is target.X minus the body width, for example 800 − 200 = 600,
            // while Y stays at the anchor's current Y.
            this._Tweener
                .Tween(this._Anchor, new { Offset = new OpenTK.Vector2(target.X - this._Body.Width, this._Anchor.Offset.Y) }, this._RamCloseDuration)
                .OnComplete(() =>
                {
                    foreach (var listener in this._Listeners)
                        listener.OnCopCarRamComplete();
                });
        }
        public void ReturnToRest()
        {
            this._Tweener.Tween(this._Anchor, new { Offset = this._RestPosition }, this._ResetDuration)
                .OnComplete(() =>
                {
                    for (var i = this._Listeners.Count - 1; i >= 0; i--)
                        this._Listeners[i].OnCopCarReturnedToRest();
                });
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (!this._Active)
                return;

            // Rotation advances by direction × speed × elapsed seconds, so the spin rate does not
            // depend on frame rate. For example, -1 × 6 × 0.016 gives -0.096 per frame.
            this._FrontWheel.Rotation += this._WheelDirection * this._WheelTurnSpeed * (float)timeSinceLastUpdate.TotalSeconds;
            this._RearWheel.Rotation += this._WheelDirection * this._WheelTurnSpeed * (float)timeSinceLastUpdate.TotalSeconds;
        }

        public void RegisterListener(ICopCarListener listener)
        {
            if (!this._Listeners.Contains(listener))
                this._Listeners.Add(listener);
        }
        public void DeregisterListener(ICopCarListener listener)
        {
            if (this._Listeners.Contains(listener))
                this._Listeners.Remove(listener);
        }

        public void Reset()
        {
            this._Siren.Reset();
            // Cancelling the anchor tween keeps a pending OnComplete from notifying listeners
            // after the reset, and the anchor is then snapped straight to rest.
            this._Tweener.TargetCancel(this._Anchor);
            this._Anchor.Offset = this._RestPosition;
            this.SetActive(false);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Deactivating here stops the siren and the body tween before the tweener is disposed.
            this.SetActive(false);
            this._Tweener.Dispose();
        }
    }
}
