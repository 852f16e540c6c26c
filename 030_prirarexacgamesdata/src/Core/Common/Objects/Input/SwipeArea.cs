/*
 * Tracks a single touch that starts inside the from-area, keeps an anchor at the touch point while
 * it moves, and on release reports through OnObjectSwiped whether it ended inside the to-area. It
 * registers with InputManager on construction and unregisters in Dispose. The press, move, release
 * and cancel handlers share the pressed flag and the touch id.
 */
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using System;
using OpenTK;

// ReSharper disable once CheckNamespace
namespace Core.Common.Objects.Input {
    public sealed class SwipeArea : GameObject, IInputListener {
        private readonly Rect _SwipeFromArea;

        private readonly Rect _SwipeToArea;

        /// <summary>
        /// A parentless anchor placed at the touch point on press and on each move; it is owned
        /// here and disposed with the area.
        /// </summary>
        private readonly Anchor _Anchor;

        /// <summary>
        /// Starts at 0, is set to -1 on cancel and is left unchanged on release, so move events
        /// carrying the last id still update the anchor after release.
        /// </summary>
        private int _TouchId;

        private bool _Pressed;

        /// <summary>
        /// Called when [object swiped].
        /// </summary>
        public Action<SwipeArea, bool> OnObjectSwiped;

        /// <summary>
        /// Called when [object pressed].
        /// </summary>
        public Action<SwipeArea> OnObjectPressed;

        /// <summary>
        /// Called when [move].
        /// </summary>
        public Action<SwipeArea, Vector2> OnMove;

        /// <summary>
        /// Called when [cancel press].
        /// </summary>
        public Action<SwipeArea> OnCancelPress;

        /// <summary>
        /// Gets a value indicating whether this <see cref="SwipeArea" /> is pressed.
        /// </summary>
        /// <value><c>true</c> if pressed; otherwise, <c>false</c>.</value>
        public bool Pressed {
            get {
                return _Pressed;
            }
        }

        /// <summary>
        /// Gets from area.
        /// </summary>
        /// <value>From area.</value>
        public Rect FromArea {
            get {
                return _SwipeFromArea;
            }
        }

        /// <summary>
        /// Gets to area.
        /// </summary>
        /// <value>To area.</value>
        public Rect ToArea {
            get {
                return _SwipeToArea;
            }
        }

        /// <summary>
        /// Gets the anchor.
        /// </summary>
        /// <value>The anchor.</value>
        public Anchor Anchor {
            get {
                return _Anchor;
            }
        }

        public bool InputEnabled { get; set; }

        public int TouchPriority { get; set; }

        /// <summary>
        /// The z value is used directly as the touch priority, with no layout-order lookup.
        /// </summary>
        public SwipeArea(Rect swipeFrom, Rect swipeTo, int z) : base(true) {
            _Anchor = new Anchor(null, 0f, 0f);

            _SwipeFromArea = swipeFrom;
            _SwipeToArea = swipeTo;
            TouchPriority = z;

            InputManager.RegisterInputListener(this);
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null) {
            // The touch is marked for consumption even when a second press is rejected below, and
            // InputEnabled is not consulted here.
            shouldConsume = true;

            if (_Pressed) {
                return false;
            }

            _TouchId = id;
            _Pressed = true;
            _Anchor.Position = position;
            OnObjectPressed?.Invoke(this);
            return true;
        }

        public void CancelPress(object data = null) {
            // The callback runs before the state is cleared, so handlers still see Pressed as
            // true.
            OnCancelPress?.Invoke(this);
            _Pressed = false;
            _TouchId = -1;
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null) {
            if (_TouchId != id) {
                return false;
            }

            _Anchor.Position = position;
            OnMove?.Invoke(this, position);
            return true;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null) {
            if (_TouchId != id) {
                return;
            }

            _Pressed = false;
            // Passes true only when the release point lies inside the to-area; a release anywhere
            // else still clears the press and reports false.
            OnObjectSwiped?.Invoke(this, _SwipeToArea.Contains(position));
        }

        /// <summary>
        /// Performs the hit test.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public bool PerformHitTest(Vector2 position) {
            // Only the from-area decides whether a press reaches this listener; the to-area
            // matters only on release.
            return _SwipeFromArea.Contains(position);
        }

        public override void Dispose() {
            base.Dispose();

            InputManager.UnRegisterInputListener(this);
            _Anchor.Dispose();

            // Dropping the delegates releases this object's references to its subscribers.
            OnObjectSwiped = null;
            OnObjectPressed = null;
            OnCancelPress = null;
            OnMove = null;
        }
    }
}
