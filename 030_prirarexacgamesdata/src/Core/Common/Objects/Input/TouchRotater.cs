/*
 * Lets the player turn a control by dragging around a centre point. Touch moves are converted to
 * signed angle steps and summed into TotalRotation, which acts as the target angle, while Update
 * moves _CurrentRotation toward that target and reports each step to registered listeners. With a
 * positive velocity scalar, the approach is eased at a speed proportional to the remaining gap,
 * and after release the drift factor keeps extending the target; otherwise the gap is passed on in
 * one step. A press resets both angles, so each gesture starts from zero.
 */
using Core.Common.Helper;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using System;
using System.Collections.Generic;
using OpenTK;

// ReSharper disable once CheckNamespace
namespace Core.Common.Objects.Input {
    /// <summary>
    /// An object that allows a component to be rotated by the player by rotating it
    /// around a certain point.
    /// </summary>
    [ObjectTag("TouchRotater")]
    public sealed class TouchRotater : CustomObject, IInputListener, ITouchRotater {
        /// <summary>
        /// Gets the total rotation. This value is always increasing
        /// </summary>
        /// <value>The total rotation.</value>
        public float TotalRotation { get; private set; }

        /// <summary>
        /// Radius of the touch circle around Position, used both for the hit test and for
        /// projecting touch points onto the circle.
        /// </summary>
        private readonly float _Radius;

        private readonly float _Drift;

        private readonly float _VelocityScalar;

        private bool _Pressed;

        private int _TouchId;

        /// <summary>
        /// The angle already reported to listeners; Update closes the gap between it and
        /// TotalRotation.
        /// </summary>
        private float _CurrentRotation;

        private Vector2 _TouchPosition;

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        private readonly List<IRotaterListener> _Listeners = new List<IRotaterListener>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TouchRotater"></see> class.
        /// </summary>
        /// <param name="package">The package.</param>
        public TouchRotater(ParsedPackage package) : base(package, true) {
            if (package.TryGetValue("CenterAnchor", out string anchorName)) {
                ParentAnchor = Anchor.GetAnchorByName(anchorName, true);
            }

            _Drift = GetValue<float>("Drift");
            _VelocityScalar = GetValue<float>("VelocityScalar");
            TouchPriority = LayoutOrders.GetZValue(GetValue<string>("TouchPriority"));
            _Radius = GetValue<float>("Radius");
            InputEnabled = GetValue<bool>("Enabled");

            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// Updates the specified time since last update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">The time since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate) {
            // Nothing happens while the gap is within a tiny threshold of zero. For example, with
            // scalar 2, drift 0.5, a gap of 1.0 and a 0.1 s frame: speed is 2 and the step is 0.2.
            // _CurrentRotation rises by 0.2 and, if released, TotalRotation rises by 0.1, leaving
            // a gap of 0.9.
            if (Math.Abs(TotalRotation - _CurrentRotation) > 1.1754944e-38f) {
                if (_VelocityScalar > 1.1754944e-38f) {
                    float speed = (TotalRotation - _CurrentRotation) * _VelocityScalar;
                    // Listener loops run backwards so a listener can deregister itself during its
                    // callback without another listener being skipped.
                    for (int i = _Listeners.Count - 1; i >= 0; i--) {
                        _Listeners[i].OnVelocityChanged(speed);
                    }

                    float distanceToMove = speed * (float) timeSinceLastUpdate.TotalSeconds;
                    for (int i = _Listeners.Count - 1; i >= 0; i--) {
                        _Listeners[i].OnRotationChanged(distanceToMove);
                    }

                    _CurrentRotation += distanceToMove;

                    if (!_Pressed) {
                        TotalRotation += distanceToMove * _Drift;
                    }
                }
                else {
                    // Without a positive scalar, the whole gap is reported as one step and the two
                    // angles are made equal.
                    for (int i = _Listeners.Count - 1; i >= 0; i--) {
                        _Listeners[i].OnRotationChanged(TotalRotation - _CurrentRotation);
                    }

                    _CurrentRotation = TotalRotation;
                }
            }
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null) {
            // InputEnabled is checked on move but not here, so a press still resets the angles and
            // notifies OnPressed.
            shouldConsume = true;

            if (_Pressed) {
                return false;
            }

            // Both angles restart at zero, so listeners see rotation relative to this press.
            TotalRotation = _CurrentRotation = 0;
            _Pressed = true;
            _TouchId = id;
            _TouchPosition = PositionToCircumference(position);
            for (int i = _Listeners.Count - 1; i >= 0; i--) {
                _Listeners[i].OnPressed();
            }

            return true;
        }

        public void CancelPress(object data = null) {
            _TouchId = -1;
            _Pressed = false;
        }

        public void Reset() {
            _CurrentRotation = TotalRotation = 0;
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null) {
            if (id != _TouchId) {
                return false;
            }

            if (!InputEnabled) {
                return false;
            }

            CalculatePercentageRotated(position);
            return true;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null) {
            if (id != _TouchId) {
                return;
            }

            _Pressed = false;
            _TouchId = -1;
            // The release position is applied before OnReleased, so listeners see the final
            // target; Update keeps easing toward it afterwards.
            CalculatePercentageRotated(position);
            for (int i = _Listeners.Count - 1; i >= 0; i--) {
                _Listeners[i].OnReleased();
            }
        }

        /// <summary>
        /// Projects a point onto the circle of _Radius around Position, keeping only its direction
        /// from the centre.
        /// </summary>
        private Vector2 PositionToCircumference(Vector2 position) {
            Vector2 newPos = position - Position;
            newPos.Normalize();
            return newPos * _Radius;
        }

        private void CalculatePercentageRotated(Vector2 position) {
            Vector2 newPosition = PositionToCircumference(position);

            Vector2 baselineVector = _TouchPosition.Normalized();
            Vector2 newVector = newPosition.Normalized();

            // This is minus the baseline's angle, because Atan2(0, 1) is 0; for example, a
            // baseline at (0, r) gives -π/2.
            float amountToTranslate =
                (float) (Math.Atan2(0, 1) - Math.Atan2(_TouchPosition.Y, _TouchPosition.X));

            // Both vectors are turned by the same angle before their angles are compared, and the
            // new point then becomes the baseline for the next move.
            baselineVector = baselineVector.Rotate(amountToTranslate);
            newVector = newVector.Rotate(amountToTranslate);

            float amount = (float) (Math.Atan2(newVector.Y, newVector.X) - Math.Atan2(baselineVector.Y, baselineVector.X));
            TotalRotation += amount;
            _TouchPosition = newPosition;
        }

        /// <summary>
        /// Performs the hit test.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public bool PerformHitTest(Vector2 position) {
            // The test is inclusive, so a touch exactly on the radius counts as a hit.
            return (Position - position).Length <= _Radius;
        }

        /// <summary>
        /// Sets the rotation. Wont call and listener updates this has to be done manually
        /// </summary>
        /// <param name="rotation">rotation in radians</param>
        public void SetRotation(float rotation) {
            // TotalRotation becomes 0 while _CurrentRotation holds the given value, so unless
            // rotation is 0 the next Update sees a gap and reports change toward zero.
            _CurrentRotation = rotation;
            TotalRotation = 0;
        }

        /// <summary>
        /// Registers the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void RegisterListener(IRotaterListener listener) {
            if (!_Listeners.Contains(listener)) {
                _Listeners.Add(listener);
            }
        }

        /// <summary>
        /// Deregisters the listener.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void DeregisterListener(IRotaterListener listener) {
            if (_Listeners.Contains(listener)) {
                _Listeners.Remove(listener);
            }
        }

        public override void Dispose() {
            base.Dispose();

            _Listeners.Clear();
            InputManager.UnRegisterInputListener(this);
        }
    }
}
