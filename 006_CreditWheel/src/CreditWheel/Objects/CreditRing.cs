/*
 * Builds one spinning ring of a credit wheel from a loaded package, cloning segment sprites from
 * named templates in SetData. Every visual property set on the ring is pushed to the background
 * and to all live segment copies. Spinning goes through an IRingAnimator, with which the ring
 * registers itself as a listener. StartSpin plays sounds and starts it, SetTarget fixes the
 * stopping angle, and Reset stops it. Top-segment changes, landing and completion are relayed to
 * registered IRingListener objects. SetData has to run before SetTarget, which reads the segment
 * list and the rotation step.
 */
using Core.Data.Server.FreeCredit;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Listeners;

namespace CreditWheel.Objects
{
    [ObjectTag(nameof(CreditRing))]
    public sealed class CreditRing : CustomObject, ICreditWheelRing, INotifier<IRingListener>, ICompletionListener
    {
        /// <summary>
        /// Shared by the delayed loop-sound callback and Reset's CancelGroup, so a reset also
        /// cancels a loop sound that has not started yet.
        /// </summary>
        private const string WHEEL_CALLBACK = "RingCallbackGroup";

        /// <summary>
        /// Templates matched by a name containing "Segment"; SetData copies them, and only the
        /// copies are shown.
        /// </summary>
        private readonly List<Sprite> _PotentialSegments;
        private readonly List<Sprite> _Segments;
        private readonly List<IRingListener> _Listeners;
        private readonly Sprite _Background;
        private readonly ISoundEffect _SpinStartSound;
        private readonly ISoundEffect _SpinLoop;
        private readonly ISoundEffect _SpinEnd;
        private readonly IRingAnimator _Animator;
        private readonly float _LoopingAudioDelay;

        private Vector2 _Scale;
        private float _Rotation;
        private Colour _Colour;
        /// <summary>
        /// Angle between neighbouring segments, 2π divided by the segment count; zero until SetData
        /// runs.
        /// </summary>
        private float _RotationStep;
        /// <summary>
        /// Starts at 0, so if segment 0 is the first one found at the top, no notification is sent.
        /// </summary>
        private int _LastTopIndex;

        public float Scale
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, value);
                _Background.Scale = value;
                foreach (Sprite segment in _Segments)
                {
                    segment.Scale = value;
                }
                SegmentAnimation.SetScale(value);
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale = new Vector2(value, _Scale.Y);
                _Background.ScaleX = value;
                foreach (Sprite segment in _Segments)
                {
                    segment.ScaleX = value;
                }
                SegmentAnimation.SetScale(_Scale.X);
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale = new Vector2(_Scale.X, value);
                _Background.ScaleY = value;
                foreach (Sprite segment in _Segments)
                {
                    segment.ScaleY = value;
                }
                SegmentAnimation.SetScale(_Scale.Y);
            }
        }

        public float Rotation
        {
            get { return _Rotation; }
            set
            {
                _Rotation = value;
                _Background.Rotation = value;

                for (int i = 0; i < _Segments.Count; i++)
                {
                    // Each segment is placed absolutely, e.g. 8 segments (step ≈ 0.785) and ring
                    // rotation 0.1 put segment 2 at ≈ 1.671.
                    _Segments[i].Rotation = (_RotationStep * i) + _Rotation;
                }

                // A segment counts as on top when its absolute rotation modulo 2π is above 6.10865
                // or below 0.274533. Abs makes negative angles match like positive ones. FindIndex
                // takes the first match, and -1 (none in the window) sends nothing.
                int topIndex = _Segments.FindIndex((s) => Math.Abs(s.Rotation) % (MathHelper.TwoPi) > 6.10865 || Math.Abs(s.Rotation) % (MathHelper.TwoPi) < 0.274533);
                if (topIndex != _LastTopIndex && topIndex != -1)
                {
                    _LastTopIndex = topIndex;
                    // Iterating backwards lets a listener deregister itself during the callback
                    // without skipping another.
                    for (int j = _Listeners.Count - 1; j >= 0; j--)
                    {
                        _Listeners[j].OnTopSegmentUpdated(topIndex);
                    }
                }
            }
        }

        public float Velocity { get; set; }

        public Colour Colour
        {
            get { return _Colour; }
            set
            {
                _Colour = value;
                _Background.Colour = value;
                foreach (Sprite segment in _Segments)
                {
                    segment.Colour = value;
                }
            }
        }

        public float Alpha
        {
            get { return _Colour.A; }
            set
            {
                // Routed through the Colour setter so the background and segments pick up the new
                // alpha.
                Colour = new Colour(_Colour.R, _Colour.G, _Colour.B, value);
            }
        }

        public bool TargetSet { get; private set; }
        public float TargetRotation { get; private set; }
        public Sprite TargetSegment { get; private set; }
        public int SpinDirection { get; }
        public ISegmentAnimation SegmentAnimation { get; }

        public CreditRing(ParsedPackage package) : base(package, true, false)
        {
            _Listeners = new List<IRingListener>();
            _Segments = new List<Sprite>();
            _Scale = Vector2.One;
            _Colour = Kraken.Core.Graphics.Colour.White;
            _PotentialSegments = GetAll<Sprite>((s) => s.Name.Contains("Segment"));
            _Background = Get<Sprite>((s) => s.Name.Contains("Background"));
            SpinDirection = GetValue<int>("SpinDirection");
            SegmentAnimation = Get<ISegmentAnimation>();
            _SpinStartSound = Get<ISoundEffect>((s) => s.Name.Contains("SpinStart"));
            _SpinLoop = Get<ISoundEffect>((s) => s.Name.Contains("SpinLoop"));
            _SpinEnd = Get<ISoundEffect>((s) => s.Name.Contains("SpinEnd"));
            // Delay in milliseconds before the spin loop sound, 218 when the package has no value.
            _LoopingAudioDelay = package.TryGetValue<float>("LoopingAudioDelay", out float value) ? value : 218.0f;
            _Animator = Get<IRingAnimator>();
            _Animator.RegisterListener(this);
        }

        public void SetData(List<WheelSegmentData> data)
        {
            // Old copies are removed from this object's children and disposed before the new set
            // is built.
            foreach (Sprite oldSegment in _Segments)
            {
                _GameObjects.Remove(oldSegment);
                oldSegment.Dispose();
            }
            _Segments.Clear();
            // With empty data no segments are created.
            _RotationStep = MathHelper.TwoPi / data.Count;
            float rotation = 0.0f;
            for (int i = 0; i < data.Count; i++)
            {
                WheelSegmentData segmentData = data[i];
                // Arrow segments use the "ArrowSegment" template, others "X{Amount}Segment", e.g.
                // amount 5 looks for "X5Segment". When nothing matches, FirstOrDefault yields null
                // and Copy throws.
                string namePredicate = segmentData.SegmentType == WheelSegmentType.ARROW ? "ArrowSegment" : string.Format("X{0}Segment", segmentData.Amount);
                Sprite segment = _PotentialSegments.FirstOrDefault((s) => s.Name.Contains(namePredicate));
                Sprite newSegment = (Sprite)segment.Copy();
                newSegment.Rotation = rotation;
                newSegment.ScaleOrigin = segment.ScaleOrigin;
                newSegment.Visible = true;
                newSegment.Colour = _Colour;
                // Only the X scale is applied to new segments.
                newSegment.Scale = _Scale.X;

                Add(newSegment);
                _Segments.Add(newSegment);
                rotation += _RotationStep;
            }
        }

        public void ApplyShader(HsvShader shader)
        {
            _Background.SetCustomShader(shader);
            foreach (Sprite segment in _Segments)
            {
                segment.SetCustomShader(shader);
            }
        }

        public void StartSpin()
        {
            _SpinStartSound.Play();
            // Plays the loop after the delay; the group name lets Reset cancel it.
            TimedCallback callback = new TimedCallback(TimeSpan.FromMilliseconds(_LoopingAudioDelay), () => _SpinLoop.Play(), WHEEL_CALLBACK, TimedCallback.CallbackLevel.Game);

            _Animator.Start(this);
        }

        public void Reset()
        {
            TargetSet = false;
            TargetSegment = null;
            Velocity = 0.0f;
            _Animator.Stop();
            _SpinLoop.Stop();
            TimedCallbackManager.CancelGroup(WHEEL_CALLBACK, false);
        }

        public void SetTarget(int segmentIndex)
        {
            TargetSet = true;
            // Stopping angle plus two full turns. With step π/4, index 2 and direction 1 this
            // gives -π/2 + 4π ≈ 10.996.
            TargetRotation = (segmentIndex * -_RotationStep * SpinDirection) + MathHelper.TwoPi * 2.0f;
            // An index outside the built segments throws.
            TargetSegment = _Segments[segmentIndex];
        }

        public void OnDecelerate()
        {
            _SpinLoop.Stop();
            _SpinEnd.Play();
        }

        public void OnRingLanded()
        {
            for(int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnRingLanded();
            }
        }

        public void Rotate(float rotation)
        {
            // Unlike the Rotation setter, this is relative. It leaves _Rotation unchanged and
            // sends no top-segment notification.
            _Background.Rotation += rotation;
            foreach (Sprite segment in _Segments)
            {
                segment.Rotate(rotation);
            }
        }

        /// <summary>
        /// Nothing happens per frame; motion comes from the animator.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void RegisterListener(IRingListener listener)
        {
            // Duplicate registrations are ignored.
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IRingListener listener)
        {
            if (_Listeners.Contains(listener))
            {
                _Listeners.Remove(listener);
            }
        }

        public void OnComplete()
        {
            // Relays completion to listeners in reverse order, so they may deregister while being
            // notified.
            for (int i = _Listeners.Count - 1; i >= 0; i--)
            {
                _Listeners[i].OnRingAnimationComplete();
            }
        }
    }
}
