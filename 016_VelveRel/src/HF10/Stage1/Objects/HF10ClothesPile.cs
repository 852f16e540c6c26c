/*
 * Models a pile of clothes that is collected one layer at a time. Each sprite found in the package
 * is a layer, and the last one counts as the top. Each Collect call hides the top layer, and once
 * none is left the pile marks itself collected. A press inside the hitbox notifies every
 * registered IClothesListener, which decides whether to call Collect; pressing the pile does not
 * collect it by itself. The object registers with InputManager on construction and unregisters on
 * Dispose, and Reset shows all layers again.
 */
using System.Collections.Generic;
using System.Linq;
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
	[ObjectTag("HF10ClothesPile")]
	public sealed class HF10ClothesPile : CustomObject, IClothes, IInputListener
	{
		private readonly Sprite[] _Sprites;

		private int _SpriteIndex;

		private Vector2 _Position;

		private Hitbox _Hitbox;

		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }

		public Rect HitBox => _Hitbox.GetGlobalRect();

		public bool Collected { get; private set; }

		private readonly List<IClothesListener> _Listeners = new List<IClothesListener>();

		/// <summary>
		/// Reports the center of the current top sprite rather than a stored position.
		/// </summary>
		public override Vector2 Position
		{
			get => _Sprites[_SpriteIndex].GetCenterPosition();
			set => _Position = value;
		}

		public HF10ClothesPile(ParsedPackage package) : base(package)
		{
			// The last sprite returned by GetAll is treated as the top layer, and the touch
			// priority follows that sprite's Z.
			_Sprites = GetAll<Sprite>().ToArray();
			_Hitbox = Get<Hitbox>(Name + "-Hitbox");
			_SpriteIndex = _Sprites.Length - 1;
			TouchPriority = _Sprites[_SpriteIndex].Z;
			
			InputManager.RegisterInputListener(this);
		}

		public void SetActive(bool active)
		{
			// A pile that is already collected stays disabled even when activated.
			InputEnabled = active && !Collected;
		}

		public void SetMinHitBox(Vector2 size)
		{
			if (_Hitbox.GetSourceRect().GetMinSize(size, out var hitbox))
			{
				_Hitbox.SetSourceRect(hitbox);
			}
		}

		/// <summary>
		/// With three sprites the index goes 2, 1, 0. The first two calls just hide a layer; the
		/// third hides the last one, leaves the index at -1, disables input and sets Collected.
		/// </summary>
		public void Collect()
		{
			_Sprites[_SpriteIndex].Visible = false;
			_SpriteIndex--;

			if (_SpriteIndex >= 0)
			{
				return;
			}

			InputEnabled = false;
			Collected = true;
		}

		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			shouldConsume = true;
			// Listeners are walked from the end, so one that deregisters itself during Collected
			// does not make the loop skip another.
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

		/// <summary>
		/// Input stays as it was; a caller turns it back on through SetActive.
		/// </summary>
		public void Reset()
		{
			_SpriteIndex = _Sprites.Length - 1;
			foreach (var sprite in _Sprites)
			{
				sprite.Visible = true;
			}

			Collected = false;
		}
	}
}
