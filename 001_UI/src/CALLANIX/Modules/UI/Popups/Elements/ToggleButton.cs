/*
 * Wraps a Button as an on/off toggle whose _Active flag drives the button's ON or OFF state. Each
 * release flips the state, plays the optional sound, gives listeners the new value and raises a
 * BUTTON_PRESS player event carrying the name and the new state. Scale calls go straight to the
 * button. Dispose unhooks the release handler and drops all listeners.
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
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Common.Helper;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;

namespace CALLANIX.Modules.UI.Popups.Elements
{
	[ObjectTag("ToggleButton")]
	public sealed class ToggleButton : CustomObject, IToggle
	{
		private readonly Button _Button;
		private readonly ISoundEffect _PressSound;

		private readonly List<IToggleListener> _Listeners = new List<IToggleListener>();

		/// <summary>
		/// The getter reports ScaleX, so after separate ScaleX and ScaleY changes, Scale reflects
		/// only the horizontal value.
		/// </summary>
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

		public ToggleButton(ParsedPackage package)
			: base(package)
		{
			_Button = Get<Button>(null);
			_Button.OnRelease += OnButtonReleased;
			_PressSound = Get<ISoundEffect>();

			// The toggle starts off, so the flag and the button's visual state agree from the
			// start.
			SetActive(false);
		}

		/// <summary>
		/// Unlike UIButton and PurchaseButton, this handler has no early return when no listeners
		/// exist, so the flip and the player event always happen.
		/// </summary>
		private void OnButtonReleased(ClickableObject btn)
		{
			Toggle();

			_PressSound?.Play();

			// Reverse order lets a listener deregister itself inside OnToggle without the next
			// listener being skipped.
			for (int a = _Listeners.Count - 1; a >= 0; a--)
			{
				_Listeners[a].OnToggle(this, _Active);
			}

			GlobalCore.Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, new Tuple<string, bool>(Name, _Active));
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public void SetEnabled(bool toEnable)
		{
			_Button.InputEnabled = toEnable;
		}

		public void ConfigChanged(Dictionary<string, object> data)
		{
		}

		public void RegisterListener(IToggleListener listener)
		{
			if (!_Listeners.Contains(listener))
			{
				_Listeners.Add(listener);
			}
		}

		public void DeregisterListener(IToggleListener listener)
		{
			if (_Listeners.Contains(listener))
			{
				_Listeners.Remove(listener);
			}
		}

		#region Active

		private bool _Active;

		public void SetActive(bool toActive)
		{
			_Active = toActive;
			_Button.State = toActive ? Button.ButtonState.ON : Button.ButtonState.OFF;
		}

		public void Toggle()
		{
			SetActive(!_Active);
		}

		#endregion

		public void SetWorldScaleOrigin(Vector2 worldOrigin)
		{
			_ScaleOrigin = worldOrigin;
			_Button.SetWorldScaleOrigin(worldOrigin);
		}

		public override void Dispose()
		{
			base.Dispose();
			_Button.OnRelease -= OnButtonReleased;
			_Listeners.Clear();
		}
	}
}
