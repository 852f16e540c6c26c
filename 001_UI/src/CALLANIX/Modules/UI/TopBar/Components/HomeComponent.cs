/*
 * Home button for the top bar. It registers with the InputManager on construction and swaps
 * between pressed and unpressed sprites while a single pointer holds it. It plays a press sound on
 * release and tells registered IButtonListeners on both press and release. _PressId tracks the
 * pointer that owns the current press, and release and cancel reset it and restore the unpressed
 * sprite.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Data;
using Core.Data.Notifications;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Notifications;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Resources;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;

namespace CALLANIX.Modules.UI.TopBar.Components
{
	[ObjectTag("HomeComponent")]
	public sealed class HomeComponent : CustomObject, IHomeComponent, Kraken.Core.Interfaces.IInputListener {

		private readonly Hitbox _Hitbox;
		private readonly Sprite _PressedSprite;
		private readonly Sprite _UnpressedSprite;
		private readonly ISoundEffect _PressSound;

		/// <summary>
		/// -1 marks no active press; any other value is the id of the pointer that started it.
		/// </summary>
		private int _PressId = -1;

		private readonly List<IButtonListener> _Listeners = new List<IButtonListener>();

		public HomeComponent(ParsedPackage package) : base(package, true, false) {
			InputManager.RegisterInputListener(this);

			_Hitbox = Get<Hitbox>(Name + "-Hitbox");
			_PressedSprite = Get<Sprite>(Name + "-HomeButtonPressed");
			_UnpressedSprite = Get<Sprite>(Name + "-HomeButton");
			_PressSound = Get<ISoundEffect>(Name + "-PressSound");
			
			TouchPriority = _UnpressedSprite.Z;
		}

		public void SetEnabled(bool toEnable) {
			InputEnabled = toEnable;
			if (toEnable) {
				return;
			}

			// Disabling restores the unpressed look, so the button is not left drawn as pressed.
			_PressedSprite.Visible = false;
			_UnpressedSprite.Visible = true;
		}
		
		public void ConfigChanged(Dictionary<string, object> data) {
			// ConfigID is written by UIComponentConfig.Apply with the name of the UIConfig being
			// applied; only the SlotIdle config triggers the notification service call.
			if (data.TryGetValue("ConfigID", out object configNameObj) &&
			    configNameObj is string configName &&
			    configName == UIConfigNames.SlotIdle) {
				GlobalCore.Mediator.GetService<IPlayerNotifications>().GetCount<PlayerNotifications>(PlayerNotifications.TOWN_AVAILABLE);
			}
		}

		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null) {
			shouldConsume = true;
			// A second pointer pressing while one already holds the button is consumed but starts
			// no new press.
			if (_PressId != -1) {
				return true;
			}

			_PressId = id;
			
			//Toggle the appearance of the button
			_PressedSprite.Visible = true;
			_UnpressedSprite.Visible = false;
			
			// Listeners must not register or deregister from inside this callback, since changing
			// a List while it is being enumerated throws.
			foreach (IButtonListener listener in _Listeners) {
				listener.OnButtonPress(this);
			}

			//We care about if the press actually contains us
			return true;
		}
		
		public void CancelPress(object data = null) {
			_PressId = -1;
			
			//Toggle the appearance of the button
			_PressedSprite.Visible = false;
			_UnpressedSprite.Visible = true;
		}

		public bool OnMouseMove(int id, Vector2 position, object data = null) {
			// Keeps following the drag only while the pointer stays inside the hitbox's source
			// rectangle.
			return _Hitbox.GetSourceRect().Contains(position);
		}

		public void OnMouseRelease(int id, Vector2 position, object data = null) {
			// Releases from any pointer other than the one that started the press are ignored.
			if (id != _PressId) {
				return;
			}

			_PressId = -1;
			
			//Toggle the appearance of the button
			_PressedSprite.Visible = false;
			_UnpressedSprite.Visible = true;
			
			_PressSound.Play();
			
			foreach (IButtonListener listener in _Listeners) {
				listener.OnButtonRelease(this);
			}
		}

		public bool PerformHitTest(Vector2 position) {
			return _Hitbox.GetGlobalRect().Contains(position);
		}


		#region IInputListener
		public bool InputEnabled { get; set; }

		public int TouchPriority { get; set; }
		#endregion

		public void RegisterListener(IButtonListener listener) {
			// Duplicate registrations are ignored, so each listener is notified once per event.
			if (_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Add(listener);
		}

		public void DeregisterListener(IButtonListener listener) {
			if (!_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Remove(listener);
		}

		public override void Update(TimeSpan timeSinceLastUpdate) {
			//Empty
		}

		public override void Dispose() {
			base.Dispose();
			// Unregistering stops the InputManager from routing further input to this disposed
			// component.
			InputManager.UnRegisterInputListener(this);
		}
	}
}
