using System.Collections.Generic;
using Android.Views;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Input;

namespace Kraken.Android
{
	/// <summary>
	/// Turns the touches on the game view into the engine's presses, moves and releases. Touches come on the
	/// UI thread, so they are queued on the InputManager, which plays them on the game thread in its update
	/// </summary>
	internal sealed class AndroidInputHandler : InputHandler
	{
		#region Touches

		/// <summary>
		/// Queues a touch in the game's coordinates: one pointer pressed or released, or every pointer moved
		/// </summary>
		internal void OnTouch(MotionEvent e)
		{
			IWindowInstance window = GraphicsManager.GetWindow(0);
			if (window == null)
				return;

			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
				case MotionEventActions.PointerDown:
					Queue(InputManager.DelayedEvent.EventTypes.PRESS, e, e.ActionIndex, window);
					break;
				case MotionEventActions.Up:
				case MotionEventActions.PointerUp:
					Queue(InputManager.DelayedEvent.EventTypes.RELEASE, e, e.ActionIndex, window);
					break;
				case MotionEventActions.Move:
					for (int i = 0; i < e.PointerCount; i++)
						Queue(InputManager.DelayedEvent.EventTypes.MOVE, e, i, window);
					break;
				case MotionEventActions.Cancel:
					InputManager.TriggerDelayedMouseEvent(new InputManager.DelayedEvent { EventType = InputManager.DelayedEvent.EventTypes.CANCEL_ALL });
					break;
			}
		}

		private static void Queue(InputManager.DelayedEvent.EventTypes type, MotionEvent e, int pointerIndex, IWindowInstance window)
		{
			InputManager.TriggerDelayedMouseEvent(new InputManager.DelayedEvent
			{
				EventType = type,
				X = (int)((e.GetX(pointerIndex) - window.GetViewOffset().X) / window.GetWindowScaleX()),
				Y = (int)((e.GetY(pointerIndex) - window.GetViewOffset().Y) / window.GetWindowScaleY()),
				Id = e.GetPointerId(pointerIndex)
			});
		}

		#endregion

		#region InputHandler

		/// <summary>
		/// The queued touches are played by the InputManager itself
		/// </summary>
		internal override void Update()
		{
		}

		/// <summary>
		/// A touch screen has no keys
		/// </summary>
		internal override List<Keyboard.Key> GetPressedKeys()
		{
			return new List<Keyboard.Key>();
		}

		public override void Dispose()
		{
		}

		#endregion
	}
}
