using System.Collections.Generic;
using Kraken.Core.Events;

namespace Kraken.Core.Input
{
	/// <summary>
	/// Key state of the platform's keyboard, read once a frame from the input handler
	/// </summary>
	public static class Keyboard
	{
		public enum Key
		{
			A,
			C,
			E,
			P,
			R,
			S,
			NUMBER0,
			NUMBER1,
			NUMBER2,
			F3,
			F4,
			F9,
			F10,
			F12,
			ESCAPE,
			HOME,
			END,
			PAGE_UP,
			PAGE_DOWN,
			SHIFT_LEFT,
			CONTROL_LEFT,
			BACK_SPACE
		}

		private static HashSet<Key> _Down = new HashSet<Key>();
		private static HashSet<Key> _LastDown = new HashSet<Key>();

		/// <summary>
		/// Takes the keys held now, and raises KeyPressed / KeyReleased for the changes
		/// </summary>
		internal static void Update()
		{
			InputHandler handler = InputManager.GetInputHandler();
			// _LastDown takes the old set itself, and _Down gets a new set, so the two never share
			// an instance and the press and release checks below compare two separate frames.
			_LastDown = _Down;
			// With no input handler, nothing counts as held, so every key held last frame is
			// reported released.
			_Down = new HashSet<Key>(handler?.GetPressedKeys() ?? new List<Key>());
			foreach (Key key in _Down)
				if (!_LastDown.Contains(key)) EventsService.TriggerEvent(Defined.Input.KeyPressed, key);
			foreach (Key key in _LastDown)
				if (!_Down.Contains(key)) EventsService.TriggerEvent(Defined.Input.KeyReleased, key);
		}

		public static bool IsKeyDown(Key key)
		{
			return _Down.Contains(key);
		}

		public static bool IsKeyPressed(Key key)
		{
			return _Down.Contains(key) && !_LastDown.Contains(key);
		}

		public static bool IsKeyReleased(Key key)
		{
			return !_Down.Contains(key) && _LastDown.Contains(key);
		}
	}
}
