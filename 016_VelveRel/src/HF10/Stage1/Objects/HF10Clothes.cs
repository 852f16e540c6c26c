/*
 * A tappable piece of clothing that tells its registered IClothesListener objects when it is
 * pressed, and that can be hidden and disabled once collected. The constructor registers it with
 * InputManager and Dispose unregisters it, so every instance must be disposed. Pressing does not
 * collect the item by itself: a listener decides what happens and calls Collect. Reset makes the
 * item visible and uncollected again.
 */
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using HF10.Stage1.Interfaces;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF10.Stage1.Objects
{
	[ObjectTag("HF10Clothes")]
	public sealed class HF10Clothes : CustomObject, IClothes, IInputListener
	{
		private readonly List<IClothesListener> _Listeners = new List<IClothesListener>();
		private readonly Sprite _Sprite;
		private Vector2 _Position;
		public bool Collected { get; private set; }

		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }
		private Hitbox _Hitbox;

		public Rect HitBox
		{
			// Hit tests and callers use the hitbox in global coordinates, not the sprite bounds.
			get { return _Hitbox.GetGlobalRect(); }
		}

		public override Vector2 Position
		{
			// Reads come from the sprite's centre.
			get { return _Sprite.GetCenterPosition(); }
			set { _Position = value; }
		}

		public HF10Clothes(ParsedPackage package)
			: base(package)
		{
			_Sprite = Get<Sprite>();
			_Hitbox = Get<Hitbox>(Name + "-Hitbox");
			// Touch priority follows the sprite's draw depth.
			TouchPriority = _Sprite.Z;
			InputManager.RegisterInputListener(this);
		}

		public void SetActive(bool active)
		{
			InputEnabled = active;
		}

		public void SetMinHitBox(Vector2 size)
		{
			Rect result;
			// The source rect is replaced only when GetMinSize produces a result.
			if (_Hitbox.GetSourceRect().GetMinSize(size, out result))
			{
				_Hitbox.SetSourceRect(result);
			}
		}

		public void Collect()
		{
			// Collect turns input off, and Reset does not turn it back on; it stays off until
			// SetActive(true) is called.
			_Sprite.Visible = false;
			InputEnabled = false;
			Collected = true;
		}

		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			shouldConsume = true;
			// Iterating from the end lets a listener deregister itself during the call without
			// skipping or overrunning the list, as the shop state's Collected does.
			for (var i = _Listeners.Count - 1; i >= 0; i--)
			{
				_Listeners[i].Collected(this);
			}

			return false;
		}

		public void CancelPress(object data = null)
		{
		}

		public bool OnMouseMove(int id, Vector2 position, object data = null)
		{
			return false;
		}

		public void OnMouseRelease(int id, Vector2 position, object data = null)
		{
		}

		public bool PerformHitTest(Vector2 position)
		{
			return HitBox.Contains(position);
		}

		public override void Update(System.TimeSpan timeSinceLastUpdate)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			InputManager.UnRegisterInputListener(this);
		}

		public void RegisterListener(IClothesListener listener)
		{
			// A listener is added at most once, so registering it again does not cause duplicate
			// notifications.
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IClothesListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		public void Reset()
		{
			_Sprite.Visible = true;
			Collected = false;
		}
	}
}
