/*
 * Combines a Button and a price TextPrinter into a purchase control that relays press and release
 * to registered listeners. Scale and scale-origin changes go to both children, so they resize
 * together. A press notifies listeners and then raises a BUTTON_PRESS player event with the
 * object's Name. A release plays the optional sound and then notifies listeners. When no listener
 * is registered, neither handler does anything.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Graphics.Sprites;
using System;
using System.Collections.Generic;
using OpenTK;
using System.Linq;
using Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Components;
using Core.Common.Helper;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;

namespace CALLANIX.Modules.UI.Popups.Elements
{
	[ObjectTag("PurchaseButton")]
	public sealed class PurchaseButton : CustomObject, IPurchaseButton
	{
		private readonly Button _Button;
		private readonly TextPrinter _PriceText;
		private readonly ISoundEffect _ReleaseSound;

		private readonly List<IButtonListener> _Listeners = new List<IButtonListener>();

		private Vector2 _Scale = Vector2.One;
		public float Scale
		{
			get => _Scale.X;
			set
			{
				_Scale = new Vector2(value, value);
				_Button.Scale = value;
				_PriceText.Scale = value;
			}
		}

		public float ScaleX
		{
			get => _Scale.X;
			set
			{
				_Scale = new Vector2(value, _Scale.Y);
				_Button.ScaleX = value;
				_PriceText.ScaleX = value;
			}
		}

		public float ScaleY
		{
			get => _Scale.Y;
			set
			{
				_Scale = new Vector2(_Scale.X, value);
				_Button.ScaleY = value;
				_PriceText.ScaleY = value;
			}
		}

		private Vector2 _ScaleOrigin;
		public Vector2 ScaleOrigin
		{
			get => _ScaleOrigin;
			set
			{
				_ScaleOrigin = value;
				// Null entries in AllButtonSprites are skipped, so only the sprites the button has
				// receive the origin.
				foreach (var by in _Button.AllButtonSprites.Where(s => s != null))
				{
					by.ScaleOrigin = value;
				}
				_PriceText.ScaleOrigin = value;
			}
		}

		public PurchaseButton(ParsedPackage package)
			: base(package)
		{
			_Button = Get<Button>(null);
			_Button.OnPress += OnButtonPress;
			_Button.OnRelease += OnButtonRelease;
			_PriceText = Get<TextPrinter>(null);
			_ReleaseSound = Get<ISoundEffect>();
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		/// <summary>
		/// Only input is switched; the button's visual State is left unchanged.
		/// </summary>
		public void SetEnabled(bool toEnable)
		{
			_Button.InputEnabled = toEnable;
		}

		public void ConfigChanged(Dictionary<string, object> data)
		{
		}

		private void OnButtonPress(ClickableObject btn)
		{
			// Returning here also skips the player event, so presses on a button with no listeners
			// are not reported.
			if (_Listeners.Count == 0)
				return;

			// Walking from the end lets a listener deregister itself during its callback without
			// another listener being skipped.
			for (int a = _Listeners.Count - 1; a >= 0; a--)
			{
				_Listeners[a].OnButtonPress(this);
			}

			GlobalCore.Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, Name);
		}

		private void OnButtonRelease(ClickableObject btn)
		{
			if (_Listeners.Count == 0)
				return;

			_ReleaseSound?.Play();
			for (int a = _Listeners.Count - 1; a >= 0; a--)
			{
				_Listeners[a].OnButtonRelease(this);
			}
		}

		public void RegisterListener(IButtonListener listener)
		{
			// Duplicates are ignored, so each listener is called at most once per event.
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IButtonListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		public void SetWorldScaleOrigin(Vector2 worldOrigin)
		{
			// Stores the origin directly rather than through the ScaleOrigin setter, and passes
			// the world origin to each child's own SetWorldScaleOrigin.
			_ScaleOrigin = worldOrigin;
			_Button.SetWorldScaleOrigin(worldOrigin);
			_PriceText.SetWorldScaleOrigin(worldOrigin);
		}

		public void SetPrice(string priceText)
		{
			_PriceText.Text = priceText;
		}
	}
}
