/*
 * Shows bonus wheel progress and acts as a pressable button. SetWheelProgress lights wheel nodes
 * by how far the spin count is through the super-wheel cycle and stores whether a credit is
 * available. When a credit first appears, it also starts the attract animations and the award
 * sound. The constructor registers with the InputManager and Dispose unregisters; presses and
 * releases are passed on to IButtonListeners, and a release that holds a credit plays the press
 * sound and effect and spends the credit locally. The countdown text and value come from a
 * BonusWheelTimer.
 */
using Core.Common.Objects.Shaders;
using Core.Common.Scenes;
using Core.Data;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Input;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLANIX.Modules.UI.TopBar.Components.Wheel
{
    [ObjectTag("WheelComponent")]
    public sealed class BonusWheelComponent : CustomObject, IBonusWheelComponent, IInputListener
    {
        private readonly Hitbox _Hitbox;

        private readonly BonusWheelTimer _Timer;

        private readonly List<WheelNode> _Lights;
        private readonly List<IAnimation> _AttractAnimations;
        private readonly AnimSprite _PressEffect;
        private readonly Sprite _BonusWheel;
        private readonly ShimmerShader _ShimmerShader;

        private readonly int _SpinsToCompleteSuperCycle;

        private readonly ISoundEffect _PressSoundEffect;
        private readonly ISoundEffect _AwardSoundEffect;

        private float _ProgressToSuper;
        private bool _CreditAvailable;

        /// <summary>
        /// True while the attract animations run; it stops the award sound replaying on every
        /// progress update that still carries a credit.
        /// </summary>
        private bool _AttractActive;

        /// <summary>
        /// Id of the press being tracked; -1 means none.
        /// </summary>
        private int _PressId = -1;

        private readonly List<IButtonListener> _Listeners = new List<IButtonListener>();

        public BonusWheelComponent(ParsedPackage package) : base(package, true, false)
        {
            // Every IAnimation returned by GetAll is shown, played and stopped together by
            // SetAttract.
            _AttractAnimations = GetAll<IAnimation>().ToList();

            _Hitbox = Get<Hitbox>(Name + "-Hitbox");

            _Timer = Get<BonusWheelTimer>(Name + "-BonusWheelTimer");

            _PressEffect = Get<AnimSprite>(Name + "-PressEffect");

            // Ordered by the text after "<Name>-BonusWheelLight_", compared as strings, so index 0
            // is the first light in that order.
            _Lights = GetAll<WheelNode>().OrderBy(s => s.Name.Replace(Name + "-BonusWheelLight_", "")).ToList();

            _SpinsToCompleteSuperCycle = GetValue<int>("SpinsToCompleteSuperCycle");

            _BonusWheel = Get<Sprite>(Name + "-BonusWheel");

            var shimmerThickness = GetValue<float>("ShimmerThickness");
            var shimmerSpeed = GetValue<float>("ShimmerSpeed");
            var shimmerMinTime = GetValue<int>("ShimmerMinTime");
            var shimmerMaxTime = GetValue<int>("ShimmerMaxTime");
            var shimmerTexture = GetValue<string>("ShimmerTexture");

            _ShimmerShader = new ShimmerShader(_BonusWheel, shimmerTexture, shimmerThickness, shimmerSpeed, shimmerMinTime, shimmerMaxTime);
            _BonusWheel.SetCustomShader(_ShimmerShader);

            _PressSoundEffect = Get<ISoundEffect>(Name + "-Press-SoundEffect");
            _AwardSoundEffect = Get<ISoundEffect>(Name + "-Award-SoundEffect");

            TouchPriority = _BonusWheel.Z;
            InputManager.RegisterInputListener(this);
        }

        public void SetEnabled(bool toEnable)
        {
            InputEnabled = toEnable;
        }

        public void ConfigChanged(Dictionary<string, object> data)
        {

        }

        public string TimeText
        {
            get { return _Timer.TimeText; }
        }

        public TimeSpan TimeLeft
        {
            get { return _Timer.TimeLeft; }
        }

        public void SetTimeLeft(TimeSpan timeLeft)
        {
            if (timeLeft < TimeSpan.Zero)
            {
                timeLeft = TimeSpan.Zero;
            }

            _Timer.SetTimeLeft(timeLeft);
        }

        public void SetWheelProgress(long totalWheelsSpun, bool creditAvailable, bool isSuperWheel)
        {
            _CreditAvailable = creditAvailable;
            // Decrements before the modulo, so a count of 0 becomes -1 and gives progress 1, which
            // lights the whole wheel. With 10 spins per cycle and 23 spins, time is 22 % 10 = 2.
            totalWheelsSpun--;

            var time = totalWheelsSpun % _SpinsToCompleteSuperCycle;
            _ProgressToSuper = totalWheelsSpun < 0 ? 1 : time.Normalise(0, _SpinsToCompleteSuperCycle);
            

            for (var i = 0; i < _Lights.Count; i++)
            {
                // A light is on when its normalised index is below the progress. With a credit,
                // lights 0 through time are also forced on: time 2 turns on lights 0, 1 and 2.
                // When time is -1, the second check lights nothing extra.
                var enabled = i.Normalise(0, _Lights.Count) < _ProgressToSuper;
                _Lights[i].SetEnabled(enabled);

                if (i <= time)
                {
                    if (creditAvailable)
                    {
                        _Lights[i].SetEnabled(true);
                    }
                }
            }

            // Attract starts only on the change to an available credit, so the award sound plays
            // once. Losing the credit always calls SetAttract(false), even when attract is already
            // off.
            if (creditAvailable && !_AttractActive)
            {
                SetAttract(true);
                _AwardSoundEffect?.Play();
            }
            else if (!creditAvailable)
            {
                SetAttract(false);
            }
        }

        private void SetAttract(bool attract)
        {
            foreach (var animation in _AttractAnimations)
            {
                animation.Visible = attract;

                if (attract)
                {
                    animation.Play();
                }
                else
                {
                    // Stop(false) plays the shrink without firing completion listeners.
                    animation.Stop(false);
                }
            }

            _AttractActive = attract;
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Every press is consumed, even one that is ignored because another press is still
            // held.
            shouldConsume = true;

            // Only the first press is tracked; later ids are ignored until a release or
            // CancelPress resets _PressId.
            if (_PressId != -1)
            {
                return true;
            }
            _PressId = id;

            foreach (var listener in _Listeners)
            {
                listener.OnButtonPress(this);
            }

            return true;
        }

        public void CancelPress(object data = null)
        {
            _PressId = -1;
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            return _Hitbox.GetGlobalRect().Contains(position);
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            // Releases from untracked ids are dropped without notifying anyone.
            if (id != _PressId)
            {
                return;
            }
            _PressId = -1;

            // Releasing the tracked press always ends attract, with or without a credit.
            SetAttract(false);

            if (_CreditAvailable)
            {
                _PressSoundEffect.Play();
                _PressEffect.Restart();
                _PressEffect.Visible = true;

                // The credit is cleared here without waiting for SetWheelProgress; until that
                // call, PerformHitTest reports no hit.
                _CreditAvailable = false;
            }

            // Listeners get the release whether or not a credit was spent.
            foreach (var listener in _Listeners)
            {
                listener.OnButtonRelease(this);
            }
        }

        public bool PerformHitTest(Vector2 position)
        {
            // Reports a hit only while a credit is available and the point lies inside the
            // hitbox's global rectangle.
            return _CreditAvailable && _Hitbox.GetGlobalRect().Contains(position);
        }

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        public void RegisterListener(IButtonListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IButtonListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }

        public override void Dispose()
        {
            base.Dispose();

            InputManager.UnRegisterInputListener(this);
        }
    }
}
