/*
 * Runs the wheel's highlight overlays. A flare fades in and then back out, and a standard ring and
 * a super ring turn in opposite directions on every update. PlayAnimation tells the highlight
 * listeners that the wheel is covered at the moment the flare reaches full opacity, and only then
 * starts the fade out. SetHighlightVisible chooses which rings are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

namespace CreditWheel.Objects.Animations
{
    [ObjectTag("WheelHighlight")]
    public sealed class WheelHighlight : CustomObject, IWheelHighlight
    {
        #region Fields

        private readonly List<IHighlightListener> _Listeners = new List<IHighlightListener>();

        private readonly Sprite _Flare;
        private readonly Sprite _StandardHighlight;
        private readonly Sprite _SuperHighlight;

        private readonly Tweener _Tweener = new Tweener(true);

        private readonly float _RotationSpeed;
        private readonly float _FlareDuration;

        #endregion

        #region Constructors

        public WheelHighlight(ParsedPackage package)
            : base(package, true, false)
        {
            _Flare = Get<Sprite>(s => s.Name.Contains("Flare"));
            _StandardHighlight = Get<Sprite>(s => s.Name.Contains("Standard"));
            _SuperHighlight = Get<Sprite>(s => s.Name.Contains("Super"));

            _RotationSpeed = GetValue<float>("RotationSpeed");
            _FlareDuration = GetValue<float>("FlareDuration");
        }

        #endregion

        #region Methods

        public void PlayAnimation(bool showSuper)
        {
            // The whole flare takes twice FlareDuration. Listeners are called between the fade in
            // and the fade out, while the flare is fully opaque.
            _Tweener.Tween(_Flare, new { Alpha = 1f }, _FlareDuration)
                .OnComplete(() =>
                            {
                                // The loop runs backwards so a listener may deregister itself from
                                // OnWheelCovered without the next listener being skipped.
                                for(int i = _Listeners.Count - 1; i >= 0; i--)
                                    _Listeners[i].OnWheelCovered();

                                _Tweener.Tween(_Flare, new { Alpha = 0f }, _FlareDuration);
                            });
        }

        public void SetHighlightVisible(bool toVisible, bool showSuper)
        {
            _StandardHighlight.Visible = toVisible;
            // The super ring shows only when both flags are true. Hiding also hides both rings,
            // whatever showSuper is.
            _SuperHighlight.Visible = toVisible && showSuper;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Both rings turn by the same amount in opposite directions. For example, a speed of
            // 30 over a 0.5 s frame adds 15 to the standard ring and takes 15 from the super ring.
            _StandardHighlight.Rotation += _RotationSpeed * (float) timeSinceLastUpdate.TotalSeconds;
            _SuperHighlight.Rotation -= _RotationSpeed * (float) timeSinceLastUpdate.TotalSeconds;
        }

        #endregion

        #region Listener Methods

        public void RegisterListener(IHighlightListener listener)
        {
            // Repeat registrations are ignored, so each listener is told once per flare.
            if (!_Listeners.Contains(listener))
                _Listeners.Add(listener);
        }

        public void DeregisterListener(IHighlightListener listener)
        {
            if (_Listeners.Contains(listener))
                _Listeners.Remove(listener);
        }

        #endregion

        /// <summary>
        /// Also releases the tweener that owns the flare's fades.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _Tweener.Dispose();
        }
    }
}
