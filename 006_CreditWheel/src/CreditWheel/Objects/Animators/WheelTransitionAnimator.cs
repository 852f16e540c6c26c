/*
 * Moves and scales the credit wheel between an idle placement and a centred placement by tweening
 * it. AnimateIn tweens the wheel's scale to the value last passed to ApplyScale and its parent
 * anchor to half of the screen container bounds' Z and W components. AnimateOut tweens back to the
 * idle scale and offset read from the package. Both directions use the same duration and start
 * delay. SetWheel must be called first, and SetMediator as well before AnimateIn.
 */
using System;
using Core.Interfaces;
using Core.Interfaces.GameStructure;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Layout;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using OpenTK;

namespace CreditWheel.Objects.Animators
{
    [ObjectTag("WheelTransitionAnimator")]
    public sealed class WheelTransitionAnimator : CustomObject, IWheelTransitionAnimator, ISceneScalable
    {
        private readonly Tweener _Tweener = new Tweener(true);
        private readonly Vector2 _IdleOffset;
        private readonly TimeSpan _Duration;
        private readonly float _IdleScale;
        private readonly TimeSpan _StartDelay;

        private IScreenDetails _ScreenDetails;

        private ICreditWheel _CreditWheel;

        /// <summary>
        /// Defaults to 1 and is read only when AnimateIn starts, so ApplyScale does not alter a
        /// tween already running.
        /// </summary>
        private float _TargetScale = 1f;

        public WheelTransitionAnimator(ParsedPackage package) : base(package)
        {
            _IdleOffset = GetValue<Vector2>("IdleOffset");
            _Duration = TimeSpan.FromSeconds(GetValue<float>("Duration"));
            _IdleScale = GetValue<float>("IdleScale");
            _StartDelay = TimeSpan.FromSeconds(GetValue<float>("StartTime"));
        }

        public void SetMediator(IMediator mediator)
        {
            _ScreenDetails = mediator.GetService<IScreenDetails>();
        }

        public void SetWheel(ICreditWheel wheel)
        {
            _CreditWheel = wheel;
        }

        public void ApplyScale(float scale)
        {
            _TargetScale = scale;
        }

        public void AnimateIn()
        {
            _Tweener.Tween(_CreditWheel, new { ScaleX = _TargetScale, ScaleY = _TargetScale }, (float)_Duration.TotalSeconds, (float)_StartDelay.TotalSeconds);
            // For bounds whose Z and W are 1920 and 1080, the target position is (960, 540).
            Vector2 targetPosition = _ScreenDetails.ScreenContainer.Bounds.Zw / 2f;
            _Tweener.Tween(_CreditWheel.ParentAnchor, new { Position = targetPosition }, (float)_Duration.TotalSeconds, (float)_StartDelay.TotalSeconds);
        }

        public void AnimateOut()
        {
            _Tweener.Tween(_CreditWheel, new { ScaleX = _IdleScale, ScaleY = _IdleScale }, (float)_Duration.TotalSeconds, (float)_StartDelay.TotalSeconds);
            _Tweener.Tween(_CreditWheel.ParentAnchor, new { Position = _IdleOffset }, (float)_Duration.TotalSeconds, (float)_StartDelay.TotalSeconds);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Dispose();
        }
    }
}
