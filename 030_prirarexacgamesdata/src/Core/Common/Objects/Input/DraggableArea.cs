using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using System;
using System.Collections.Generic;
using OpenTK;

// ReSharper disable once CheckNamespace
namespace Core.Common.Objects.Input {
    /// <summary>
    /// A Class for creating an draggable area that notifies those registered on drag
    /// </summary>
    [ObjectTag("DraggableArea")]
    public class DraggableArea : GameObject, IInputListener, IDraggableArea {
        private readonly List<IDragListener> _Listeners = new List<IDragListener>();

        private readonly float _DragMultiplier;

        private readonly float _MinimumDragDistance;

        private readonly Kraken.Core.Rect _TouchBounds;

        private bool _Pressed;

        private int _TouchId = -1;

        private Vector2 _PreviousPosition, _TargetPosition;

        private bool _ImmediateMove;

        private bool _ForceDragging;

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        public bool Dragging { get; private set; }

        /// <summary>
        /// Initialises a new instance of the <see cref="DraggableArea" /> class.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <exception cref="BadLayoutXML">
        /// A ContainerName needs to be defined for the DraggableArea
        /// or
        /// Given ContainerName {containerName} is invalid for the DraggableArea {Name}
        /// </exception>
        public DraggableArea(ParsedPackage package)
            : base(package, true) {
            if (package.TryGetValue("ContainerName", out string containerName)) {
                if (string.IsNullOrEmpty(containerName)) {
                    throw new BadLayoutXML("A ContainerName needs to be defined for the DraggableArea");
                }

                Kraken.Core.Layout.Container container = Kraken.Core.Layout.Container.GetContainerByName(containerName);
                if (container == null) {
                    throw new BadLayoutXML($"Given ContainerName {containerName} is invalid for the DraggableArea {Name}");
                }

                _TouchBounds = new Kraken.Core.Rect(container.Bounds);
            }
            else {
                if (package.TryGetValue("Hitbox", out Core.Data.Hitbox hitbox)) {
                    _TouchBounds = hitbox.GetGlobalRect();
                }
            }

            // Trims shrink the area inward. A top or left trim moves that edge and shortens the
            // size, so the opposite edge stays put: Y 100, Height 200 and TrimTop 20 give Y 120,
            // Height 180, with the bottom still at 300.
            if (package.TryGetValue("TrimTop", out float trimTop)) {
                _TouchBounds.Y += trimTop;
                _TouchBounds.Height -= trimTop;
            }

            if (package.TryGetValue("TrimBottom", out float trimBottom)) {
                _TouchBounds.Height -= trimBottom;
            }

            if (package.TryGetValue("TrimLeft", out float trimLeft)) {
                _TouchBounds.X += trimLeft;
                _TouchBounds.Width -= trimLeft;
            }

            if (package.TryGetValue("TrimRight", out float trimRight)) {
                _TouchBounds.Width -= trimRight;
            }

            TouchPriority = Kraken.Core.Layout.LayoutOrders.GetZValue(package.GetValue<string>("Z"));

            // Without a DragMultiplier entry the easing runs at a factor of 1.
            if (!package.TryGetValue("DragMultiplier", out _DragMultiplier)) {
                _DragMultiplier = 1.0f;
            }

            _MinimumDragDistance = package.GetValue<float>("MinimumDragDistance");

            _Pressed = false;

            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// Called when [mouse press].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="position">The position.</param>
        /// <param name="shouldConsume"> Tells if the touch point should be passed to any other input listeners down the priority chain </param>
        /// <param name="data">The data.</param>
        /// <returns>Returns true if touch has registered false if it should be passed forward</returns>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null) {
            shouldConsume = false;

            // Only one touch is tracked, so a second press while one is held is refused.
            // shouldConsume stays false, so listeners further down still get the press.
            if (_Pressed || !InputEnabled) {
                return false;
            }

            _Pressed = true;
            _TouchId = id;
            // Both points start at the press, so the drag threshold is measured from where the
            // touch began.
            _PreviousPosition = _TargetPosition = position;
            Dragging = false;
            return true;
        }

        /// <summary>
        /// Called when [mouse move].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="position">The position.</param>
        /// <param name="data"> </param>
        public bool OnMouseMove(int id, Vector2 position, object data = null) {
            if (!_Pressed || !InputEnabled) {
                return false;
            }

            if (id != _TouchId) {
                return false;
            }

            // Moves outside the bounds are ignored but do not end the press. The target stays at
            // the last point inside.
            if (!_TouchBounds.Contains(position)) {
                return false;
            }

            _TargetPosition = position;

            if (!Dragging) {
                // Once set, Dragging stays true until Update clears it after the release, when the
                // movement has settled.
                Dragging = (_TargetPosition - _PreviousPosition).Length > _MinimumDragDistance;
            }

            return true;
        }

        /// <summary>
        /// Called when [mouse release].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="position">The position.</param>
        /// <param name="data"> </param>
        public void OnMouseRelease(int id, Vector2 position, object data = null) {
            // The release point is not checked against the bounds, so the final target may lie
            // outside the area. Dragging is left as is, so Update finishes the easing.
            if (id != _TouchId) {
                return;
            }

            _Pressed = false;
            _TouchId = -1;
            _TargetPosition = position;
        }

        public void CancelPress(object data = null) {
            _Pressed = false;
            _TouchId = -1;
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
            if (!Dragging && !_ForceDragging) {
                return;
            }

            Vector2 diff = Vector2.Zero;

            if (_ImmediateMove) {
                diff = _TargetPosition - _PreviousPosition;
                _ImmediateMove = false;
            }
            else {
                // Each frame moves a share of the remaining gap. A gap of 100, a 1/60 s frame and
                // a multiplier of 6 give a step of 10. The step only stays short of the target
                // while seconds times multiplier is below 1.
                diff = (_TargetPosition - _PreviousPosition)
                       * (float) timeSinceLastUpdate.TotalSeconds * _DragMultiplier;
            }

            // Steps of half a unit or less are not reported. Once the gap is that small and the
            // touch is up, the drag ends.
            bool shouldBeMoving = Math.Abs(diff.Length) > 0.5f;
            if (shouldBeMoving) {
                _PreviousPosition += diff;
                // Walking backwards lets a listener deregister itself during OnDrag without
                // another listener being skipped.
                for (int i = _Listeners.Count - 1; i >= 0; i--) {
                    _Listeners[i].OnDrag(diff);
                }
            }
            else if (!_Pressed) {
                Dragging = false;
            }

            // A forced drag reports completion once, in the first frame whose step is too small to
            // move. An immediate move jumps the whole gap, so completion follows on the next
            // frame.
            if (_ForceDragging && !shouldBeMoving) {
                _ForceDragging = false;

                for (int i = _Listeners.Count - 1; i >= 0; i--) {
                    _Listeners[i].OnTargetDragComplete(this);
                }
            }
        }

        /// <summary>
        /// Sets the drag target.
        /// </summary>
        /// <param name="startPosition">The startPosition.</param>
        /// <param name="endPosition">The endPosition.</param>
        /// <param name="immediate">Whether the movement is immediate.</param>
        public void SetDragTarget(Vector2 startPosition, Vector2 endPosition, bool immediate = false) {
            // This overrides any touch positions. Setting both flags makes Update run even with no
            // touch held.
            _ImmediateMove = immediate;
            _TargetPosition = endPosition;
            _PreviousPosition = startPosition;
            Dragging = true;
            _ForceDragging = true;
        }

        /// <summary>
        /// Performs the hit test.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>
        /// true if position is withing the hit test boundaries
        /// </returns>
        public bool PerformHitTest(Vector2 position) {
            return _TouchBounds.Contains(position);
        }

        public void RegisterListener(IDragListener listener) {
            if (!_Listeners.Contains(listener)) {
                _Listeners.Add(listener);
            }
        }

        public void DeregisterListener(IDragListener listener) {
            if (_Listeners.Contains(listener)) {
                _Listeners.Remove(listener);
            }
        }

        public override void Dispose() {
            base.Dispose();

            InputManager.UnRegisterInputListener(this);
            _Listeners.Clear();
        }
    }
}
