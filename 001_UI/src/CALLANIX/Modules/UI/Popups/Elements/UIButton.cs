/*
 * Wraps a Button as a plain UI button that relays press and release to registered listeners. A
 * press notifies listeners and then raises a BUTTON_PRESS player event with Name. A release plays
 * the optional sound and then notifies listeners. Both handlers return at once when no listener is
 * registered. Scale goes straight to the button, and scale-origin changes go to each of its
 * non-null sprites.
 */
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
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
	[ObjectTag("UiButton")]
	public sealed class UIButton : CustomObject, IUIButton
	{
		private readonly ISoundEffect _ReleaseSound;
		private readonly Button _Button;

		private readonly List<IButtonListener> _Listeners = new List<IButtonListener>();

		public float Scale { get => _Button.ScaleX; set => _Button.Scale = value; }
		public float ScaleX { get => _Button.ScaleX; set => _Button.ScaleX = value; }
		public float ScaleY { get => _Button.ScaleY; set => _Button.ScaleY = value; }

		private Vector2 _ScaleOrigin;
		public Vector2 ScaleOrigin
		{
			get => _ScaleOrigin;
			set
			{
				_ScaleOrigin = value;
				foreach (var by in _Button.AllButtonSprites.Where(s => s != null))
				{
					by.ScaleOrigin = value;
				}
			}
		}

		public UIButton(ParsedPackage package)
			: base(package)
		{
			_Button = Get<Button>(null);
			_Button.OnPress += OnButtonPress;
			_Button.OnRelease += OnButtonRelease;
			_ReleaseSound = Get<ISoundEffect>();
		}

		private void OnButtonPress(ClickableObject btn)
		{
			if (_Listeners.Count == 0)
				return;

			// Walking backwards keeps the loop valid if a listener removes itself during its
			// callback.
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

			// The sound plays only when listeners exist, because of the early return above.
			_ReleaseSound?.Play();
			for (int a = _Listeners.Count - 1; a >= 0; a--)
			{
				_Listeners[a].OnButtonRelease(this);
			}
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public void SetEnabled(bool toEnable)
		{
			_Button.InputEnabled = toEnable;
			// Disabling also shows the INACTIVE state and enabling switches to ON, so any earlier
			// OFF state is overwritten.
			_Button.State = toEnable ? Button.ButtonState.ON : Button.ButtonState.INACTIVE;
		}

		public void ConfigChanged(Dictionary<string, object> data)
		{	
		}

		public void RegisterListener(IButtonListener listener)
		{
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
			// Sets the field directly and passes the world origin to the button's own
			// SetWorldScaleOrigin.
			_ScaleOrigin = worldOrigin;
			_Button.SetWorldScaleOrigin(worldOrigin);
		}
	}
}
