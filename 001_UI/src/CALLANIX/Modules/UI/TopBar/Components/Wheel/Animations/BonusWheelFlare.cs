/*
 * Runs a flare sprite as a looping effect. Play resets the flare to the minimum scale and zero
 * rotation, then starts a repeating full turn together with a single grow to the maximum scale.
 * Stop shrinks the flare back to the minimum scale, and only a completed stop tells registered
 * listeners once the shrink ends. Both calls share one Tweener and first cancel whatever is
 * running on the flare, so they can be called in any order.
 */
using Core.Common.Objects;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Core.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using System;
using System.Collections.Generic;
using Kraken.Core.Graphics.Glide;

namespace CALLANIX.Modules.UI.TopBar.Components.Wheel.Animations
{
    [ObjectTag("BonusWheelFlare")]
    public sealed class BonusWheelFlare : CustomObject, IAnimation
    {
        /// <summary>
        /// Child sprite found by the object's name plus "-Flare"; every tween here targets it.
        /// </summary>
        private readonly Sprite _Flare;

        private readonly Tweener _Tweener = new Tweener(true);

        [PackageData("ScaleToDuration")]
        private readonly float _ScaleToDuration;

        [PackageData("RotateDuration")]
        private readonly float _RotateDuration;

        [PackageData("MinScale")]
        private readonly float _MinScale;

        [PackageData("MaxScale")]
        private readonly float _MaxScale;

        private readonly List<IAnimationCompleteListener> _Listeners = new List<IAnimationCompleteListener>();

        public BonusWheelFlare(ParsedPackage package) : base(package, true, false)
        {
            _Flare = Get<Sprite>(Name + "-Flare");

            _Flare.Scale = _MinScale;
        }

        public void Play()
        {
            // Cancelling first keeps a replay from stacking a second repeating rotation on top of
            // the first.
            _Tweener.TargetCancel(_Flare);

            _Flare.Scale = _MinScale;
            _Flare.Rotation = 0;

            // Math.PI * 2 is one full turn in radians; the tween is repeated with a count of -1,
            // so it keeps turning until TargetCancel stops it.
            _Tweener.Tween(_Flare, new { Rotation = Math.PI * 2 }, _RotateDuration).Repeat(-1);
            _Tweener.Tween(_Flare, new { ScaleX = _MaxScale, ScaleY = _MaxScale }, _ScaleToDuration);
        }

        public void Stop(bool complete)
        {
            // This cancel also halts the rotation, so the flare keeps whatever angle it had
            // reached.
            _Tweener.TargetCancel(_Flare);

            _Tweener.Tween(_Flare, new { ScaleX = _MinScale, ScaleY = _MinScale }, _ScaleToDuration).OnComplete(() =>
            {
                // With complete false the shrink still plays, but no listener is called.
                if (!complete)
                {
                    return;
                }

                foreach (var listener in _Listeners)
                {
                    listener.OnAnimationComplete(this);
                }
            });
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public void RegisterListener(IAnimationCompleteListener listener)
        {
            // Adding the same listener twice is ignored, so each listener is notified once per
            // completed stop.
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IAnimationCompleteListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            _Tweener.TargetCancel(_Flare);
        }
    }
}
