/*
 * Turns a drag by one pointer inside a hit box into a page swipe event. A press claims the
 * detector for its id and each move updates the current point. Once the horizontal distance from
 * the start exceeds TargetSwipeLength, every registered listener receives the normalized drag
 * vector and the press is cleared. Releasing or cancelling also clears it. Input is on only when
 * both the requested state and EnabledOverride are true.
 */
using System;
using System.Linq;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace PlayerJourney.Popup
{
    /// <inheritdoc cref="CustomObject" />
    /// <summary>
    /// A custom object that detects horizontal swipes inside its hit box
    /// and notifies registered listeners of the swipe direction.
    /// </summary>
    [ObjectTag("PlayerJourneySwipeDetector")]
    public class PlayerJourneySwipeDetector : CustomObject, IInputListener, Core.Interfaces.Core.INotifier<IPlayerJourneySwipeListener>
    {
        private readonly Core.Common.Helper.Notifier<IPlayerJourneySwipeListener> _Notifier =
            new Core.Common.Helper.Notifier<IPlayerJourneySwipeListener>();

        private readonly Core.Data.Hitbox _Hitbox;
        private readonly float _TargetLength;
        private readonly bool _EnabledOverride;

        private Rect Hitbox => _Hitbox.GetGlobalRect();

        public bool InputEnabled { get; set; }
        public int TouchPriority { get; set; }

        /// <summary>
        /// -1 means no press is being tracked, and Reset puts it back to -1.
        /// </summary>
        private int _PressId = -1;
        private Vector2 _StartPosition;
        private Vector2 _CurrentPosition;

        /// <inheritdoc />
        /// <param name="package">The package containing the data.</param>
        public PlayerJourneySwipeDetector(ParsedPackage package) :
            base(package, true, false)
        {
            _Hitbox = Get<Core.Data.Hitbox>();
            _TargetLength = GetValue<float>("TargetSwipeLength");
            _EnabledOverride = GetValue<bool>("EnabledOverride");

            // EnabledOverride acts as a master switch: when it is false, neither this line nor
            // SetEnabled can turn input on.
            InputEnabled = GetValue<bool>("Enabled") && _EnabledOverride;
            TouchPriority = LayoutOrders.GetZValue(GetValue<string>("TouchPriority"));

            // Matched by UnRegisterInputListener in Dispose.
            InputManager.RegisterInputListener(this);
        }

        public void SetEnabled(bool active)
        {
            InputEnabled = active && _EnabledOverride;
        }

        private void Reset()
        {
            _PressId = -1;
            _StartPosition = Vector2.Zero;
            _CurrentPosition = Vector2.Zero;
        }

        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
        {
            // Only one press is tracked at a time, so a second pointer is declined while the first
            // is held.
            if (_PressId != -1)
            {
                shouldConsume = false;
                return false;
            }

            shouldConsume = false;
            _PressId = id;
            _CurrentPosition = _StartPosition = position;

            return true;
        }

        public void CancelPress(object data = null)
        {
            Reset();
        }

        public bool OnMouseMove(int id, Vector2 position, object data = null)
        {
            if (id != _PressId)
                return false;

            _CurrentPosition = position;

            var direction = _CurrentPosition - _StartPosition;
            // Only horizontal distance counts. With a target of 50, a drag of (30, 200) keeps
            // waiting, while (-60, 10) fires with a direction of about (-0.99, 0.16). The Zero
            // check stops a zero vector from being normalized when the target is negative.
            if (!(Math.Abs(direction.X) > _TargetLength) || direction == Vector2.Zero)
                return true;

            _Notifier.Invoke<IPlayerJourneySwipeListener>(s =>
            {
                s.OnPageSwipedDetected(direction.Normalized());
                return;
            });

            // Clearing the press after firing means a continued drag cannot fire again until a new
            // press starts.
            Reset();
            return false;
        }

        public void OnMouseRelease(int id, Vector2 position, object data = null)
        {
            // Release never fires a swipe; only a move past the threshold does.
            CancelPress();
        }

        public bool PerformHitTest(Vector2 position)
        {
            return Hitbox.Contains(position);
        }
        
        public void RegisterListener(IPlayerJourneySwipeListener listener)
        {
            _Notifier.Register(listener);
        }

        public void DeregisterListener(IPlayerJourneySwipeListener listener)
        {
            _Notifier.Deregister(listener);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        /// After base disposal, drops all listeners and removes this detector from the input
        /// manager.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _Notifier.Clear();
            InputManager.UnRegisterInputListener(this);
        }
    }
}
