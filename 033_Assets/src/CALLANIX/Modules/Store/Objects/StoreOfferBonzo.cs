/*
 * Runs the store offer character across the screen and then plays its jump, telling listeners when
 * the jump ends. AnimateIn places the run anchor at the start offset and loops the run frames;
 * each Update moves the anchor toward the target, switches to the full jump sequence once the jump
 * threshold is crossed, and stops the anchor at the target. The end action registered at the jump
 * calls OnEndReached, which marks completion and notifies listeners. StopAnimation hides the
 * sprite without notifying anyone.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.Store.Objects
{
    [ObjectTag("StoreOfferBonzo")]
    public sealed class StoreOfferBonzo : CustomObject, IStoreBonzo
    {
        private readonly AnimSprite _RunAnimation;

        [PackageData(Alias = new[] {"JumpThreshold"})]
        private readonly float _JumpThreshold;

        [PackageData(Alias = new[] {"StartXOffset"})]
        private readonly float _StartXOffset;

        [PackageData(Alias = new[] {"TargetXOffset"})]
        private readonly float _TargetXOffset;

        [PackageData(Alias = new[] {"MovementSpeed"})]
        private readonly float _Speed;

        /// <summary>
        /// Frame counts read from package values; RunEndFrame bounds the looping run section,
        /// NumberOfFrames the whole sequence.
        /// </summary>
        private readonly short _NumberOfFrames;
        private readonly short _RunEndFrame;
        private readonly Anchor _BonzoRunAnchor;

        private bool _Animating;
        private float _Direction;
        private float _CurrentSpeed;
        private bool _Jumping;

        public bool AnimationComplete { get; private set; }

        private readonly List<IBonzoListener> _Listeners = new List<IBonzoListener>();

        public StoreOfferBonzo(ParsedPackage package) : base(package, true, false)
        {
            _RunAnimation = Get<AnimSprite>();
            _NumberOfFrames = (short) GetValue<int>("NumberOfFrames");
            _RunEndFrame = (short) GetValue<int>("RunEndFrame");
            _BonzoRunAnchor = Anchor.GetAnchorByName(GetValue<string>("BonzoRunAnchor"));

            var data = Get<IAnimFrameData>();
            // Without frame data the constructor stops here and the sprite's frames are left as
            // loaded.
            if (data == null)
                return;
            for (var i = 0; i < GetValue<int>("NumberOfFrames"); i++)
                data.SetFrameData(_RunAnimation, i);
        }

        private void OnEndReached(AnimSprite anim)
        {
            // Fired only through the end action added when the jump starts.
            AnimationComplete = true;
            for (var i = _Listeners.Count - 1; i >= 0; i--)
                _Listeners[i].OnBonzoComplete();
        }

        public void AnimateIn()
        {
            _RunAnimation.Playing = true;
            // Looping with the upper bound at the run end frame repeats only the run frames until
            // the jump begins.
            _RunAnimation.EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END;
            _RunAnimation.UpperFrameBound = _RunEndFrame;
            _RunAnimation.Visible = true;
            // Drops any end action left from an earlier run so OnEndReached cannot fire before the
            // new jump.
            _RunAnimation.RemoveEndActions();

            _BonzoRunAnchor.XOffset = _StartXOffset;
            _CurrentSpeed = _Speed;
            // Direction is the sign of travel: start 300 and target 0 give -1, moving left.
            _Direction = _StartXOffset > _TargetXOffset ? -1 : 1;
            _Jumping = false;
            AnimationComplete = false;

            // Enables Update through CanUpdate.
            _Animating = true;
        }

        public void StopAnimation()
        {
            _Jumping = false;
            _RunAnimation.Playing = false;
            // Removing end actions stops OnEndReached, so listeners are not notified here, though
            // AnimationComplete is still set.
            _RunAnimation.RemoveEndActions();
            _RunAnimation.Visible = false;
            AnimationComplete = true;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Movement is frame-rate independent: speed 600 over a 0.016 s frame moves 9.6 units.
            _BonzoRunAnchor.XOffset += _CurrentSpeed * _Direction * (float) timeSinceLastUpdate.TotalSeconds;
            if (!_Jumping)
            {
                // Triggers only once the anchor passes the threshold in its direction of travel;
                // with direction -1 and threshold 100, a step from 105 to 95.4 starts the jump.
                if (_BonzoRunAnchor.XOffset < _JumpThreshold && _Direction < 0
                    || _BonzoRunAnchor.XOffset > _JumpThreshold && _Direction > 0)
                {
                    _Jumping = true;
                    _RunAnimation.EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END;
                    // Extending the bound to the last frame lets the animation run past the run
                    // frames into the jump and then stop.
                    _RunAnimation.UpperFrameBound = (short) (_NumberOfFrames - 1);
                    _RunAnimation.AddEndAction(OnEndReached, true);
                }
            }

            // Any overshoot past the target is clamped back to it, and zero speed keeps the anchor
            // there on later updates.
            if (_BonzoRunAnchor.XOffset < _TargetXOffset && _Direction < 0
                || _BonzoRunAnchor.XOffset > _TargetXOffset && _Direction > 0)
            {
                _BonzoRunAnchor.XOffset = _TargetXOffset;
                _CurrentSpeed = 0;
            }
        }

        public void RegisterListener(IBonzoListener listener)
        {
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IBonzoListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        public override bool CanUpdate()
        {
            return _Animating && base.CanUpdate();
        }
    }
}
