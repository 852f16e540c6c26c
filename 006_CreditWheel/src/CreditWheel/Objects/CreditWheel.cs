/*
 * Runs a credit wheel made of concentric rings that spin one at a time. Callers pass per-ring
 * segment data to SetData and per-ring targets to SetTargetSegments, then call StartSpin. The
 * wheel listens only to the ring that is spinning. It forwards that ring's top-segment changes to
 * its own listeners, tagged with the ring index. When a ring's animation completes, the next ring
 * starts. After the last targeted ring, the listeners get OnComplete. The scale and alpha setters
 * push one value into every ring and sprite so that they stay in step.
 */
using Core.Data.Server.FreeCredit;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.UI;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CreditWheel.Objects
{
    [ObjectTag(nameof(CreditWheel))]
    public sealed class CreditWheel : CustomObject, ICreditWheel, INotifier<IWheelListener>, IRingListener
    {
        /// <summary>
        /// Listeners are held once each, because RegisterListener skips duplicates.
        /// </summary>
        private readonly List<IWheelListener> _Listeners;
        private readonly Sprite _Background;
        private readonly Sprite _Selector;
        private readonly Sprite _Center;
        private readonly float _InactiveAlpha;
        private readonly HsvShader _Shader;
        private readonly float _InactiveScale;
        private readonly Vector2 _IdleOffset;
        private readonly IWheelSpinAnimation _SpinAnimation;
        private readonly ISoundEffect _LandSound;

        /// <summary>
        /// Holds one target per ring to spin, and its Count sets how many rings spin. It must be
        /// set before StartSpin, because OnRingAnimationComplete reads its Count.
        /// </summary>
        private List<int> _TargetSegments;
        private float _Alpha;
        private Vector2 _Scale;
        private bool _Active;
        /// <summary>
        /// Index of the ring that is spinning now. It also serves as the ringIndex passed to
        /// OnSegmentChange.
        /// </summary>
        private int _CurrentRing;

        public List<ICreditWheelRing> Rings { get; }

        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);
                foreach(ICreditWheelRing ring in Rings)
                {
                    ring.Scale = value;
                }
                _Background.Scale = value;
                _Center.Scale = value;
                _Selector.Scale = value;
                // The spin animation is scaled together with the rings so that it stays aligned
                // with them, but the Alpha setter leaves it alone.
                _SpinAnimation.Scale = value;
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                foreach (ICreditWheelRing ring in Rings)
                {
                    ring.ScaleX = value;
                }
                _Background.ScaleX = value;
                _Center.ScaleX = value;
                _Selector.ScaleX = value;
                _SpinAnimation.ScaleX = value;
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                foreach (ICreditWheelRing ring in Rings)
                {
                    ring.ScaleY = value;
                }
                _Background.ScaleY = value;
                _Center.ScaleY = value;
                _Selector.ScaleY = value;
                _SpinAnimation.ScaleY = value;
            }
        }

        public float Alpha
        {
            get { return _Alpha; }
            set
            {
                _Alpha = value;
                foreach (ICreditWheelRing ring in Rings)
                {
                    ring.Alpha = value;
                }
                _Background.Alpha = value;
                _Selector.Alpha = value;
                _Center.Alpha = value;
            }
        }

        public CreditWheel(ParsedPackage package) : base(package, true, false)
        {
            _Listeners = new List<IWheelListener>();
            _Alpha = 1.0f;
            _Scale = Vector2.One;

            // The rings and sprites are fetched before Alpha and Scale are first set below,
            // because those setters write to all of them.
            Rings = GetAll<ICreditWheelRing>();
            _Center = Get<Sprite>((s) => s.Name.Contains("Center"));
            _Background = Get<Sprite>((s) => s.Name.Contains("Background"));
            _Selector = Get<Sprite>((s) => s.Name.Contains("Selector"));
            _Shader = new HsvShader()
            {
                HSVOffset = GetValue<Vector3>("DisabledHsv")
            };
            _SpinAnimation = Get<IWheelSpinAnimation>();
            _LandSound = Get<ISoundEffect>("OnSegmentLandSound");
            _InactiveAlpha = GetValue<float>("InactiveAlpha");
            // The wheel starts in its inactive look until SetActive(true) sets alpha to 1.
            Alpha = _InactiveAlpha;
            _InactiveScale = GetValue<float>("InactiveScale");
            Scale = _InactiveScale;
            _IdleOffset = GetValue<Vector2>("IdleOffset");
        }

        //ICreditWheel
        public void StartSpin()
        {
            _CurrentRing = 0;
            foreach(ICreditWheelRing ring in Rings)
            {
                ring.Reset();
            }
            SpinRing();
        }

        /// <summary>
        /// Starts the current ring and subscribes to it, so that its landing, segment and
        /// completion callbacks arrive here.
        /// </summary>
        private void SpinRing()
        {
            _SpinAnimation.StartAnimating(_CurrentRing, Rings[_CurrentRing].SpinDirection);
            Rings[_CurrentRing].RegisterListener(this);
            Rings[_CurrentRing].StartSpin();
        }

        /// <summary>
        /// targetSegments.Count must not exceed Rings.Count. Rings beyond the list keep whatever
        /// target they had and are never spun.
        /// </summary>
        public void SetTargetSegments(List<int> targetSegments)
        {
            _TargetSegments = targetSegments;
            for (int i = 0; i < _TargetSegments.Count; i++)
            {
                Rings[i].SetTarget(_TargetSegments[i]);
            }
        }

        /// <summary>
        /// data needs at least Rings.Count entries. Ring 0 never has its shader set here.
        /// </summary>
        public void SetData(List<List<WheelSegmentData>> data)
        {
            bool hsvShift = false;
            for (int i = 0; i < Rings.Count; i++)
            {
                Rings[i].SetData(data[i]);

                if (i != 0)
                {
                    // This flag is sticky. Once any earlier ring has no ARROW segment, this ring
                    // and every later ring get the disabled shader. For example, if ring 0 has an
                    // arrow and ring 1 has none, ring 1 stays unshaded, while rings 2 and 3 are
                    // shaded even if ring 2 has arrows.
                    hsvShift |= (data[i - 1].All((s) => s.SegmentType != WheelSegmentType.ARROW));
                    // Passing null clears a shader that an earlier SetData may have applied.
                    Rings[i].ApplyShader(hsvShift ? _Shader : null);
                }
            }
        }

        private void TriggerCompleteListeners()
        {
            // Iterating from the end lets a listener deregister itself during its callback without
            // skipping the others.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnComplete();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void SetActive(bool toActive)
        {
            _Active = toActive;
            // Only alpha changes here. Scale and offset are restored by Reset.
            Alpha = _Active ? 1.0f : _InactiveAlpha;
        }

        /// <summary>
        /// Returns the wheel to its idle scale and position and resets every ring and the
        /// animation. Alpha is left as it was.
        /// </summary>
        public void Reset()
        {
            Scale = _InactiveScale;
            ParentAnchor.Offset = _IdleOffset;
            _SpinAnimation.Reset();
            foreach (ICreditWheelRing ring in Rings)
            {
                ring.Reset();
            }
        }

        public void OnRingLanded()
        {
            _SpinAnimation.OnRingLanded();
            _LandSound.Play();
        }

        public void OnTopSegmentUpdated(int segmentIndex)
        {
            for (int j = _Listeners.Count - 1; j >= 0; j--)
            {
                _Listeners[j].OnSegmentChange(_CurrentRing, segmentIndex);
            }
        }

        public void OnRingAnimationComplete()
        {
            // The finished ring is unsubscribed so that its later callbacks are not credited to
            // the next _CurrentRing.
            Rings[_CurrentRing].DeregisterListener(this);
            _CurrentRing++;
            // For example, with 3 targets, completing ring 2 moves _CurrentRing to 3 and ends the
            // spin instead of starting a fourth ring.
            if (_CurrentRing >= _TargetSegments.Count)
            {
                TriggerCompleteListeners();
            }
            else
            {
                SpinRing();
            }
        }

        //INotifier<IWheelListener>
        public void RegisterListener(IWheelListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IWheelListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }
    }
}
