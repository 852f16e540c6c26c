/*
 * Wraps a button found in the package as a page arrow, giving it sprites whose names end in
 * "Arrow" and "ArrowPressed" for its lit and lit-pressed states. A release of that button is
 * passed on to every registered IButtonListener through a Notifier. The scale setters store the
 * value and push it to the inner button, while Offset reads and writes the button's offset
 * directly. The button starts with input off, and SetEnabled switches it.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using OpenTK;

namespace PlayerJourney.Popup
{
	[ObjectTag("PlayerJourneyPageArrow")]
	public sealed class PlayerJourneyPageArrow : CustomObject, IUIButton
	{
		private readonly Notifier<IButtonListener> _Notifier;
		private readonly Button _Button;
		private float _Scale;
		private float _ScaleX;
		private float _ScaleY;

		public float Scale
		{
			get { return _Scale; }
			set { _Scale = value; _Button.Scale = _Scale; }
		}

		public float ScaleX
		{
			get { return _ScaleX; }
			set { _ScaleX = value; _Button.ScaleX = _ScaleX; }
		}

		public float ScaleY
		{
			get { return _ScaleY; }
			set { _ScaleY = value; _Button.ScaleY = _ScaleY; }
		}

		public Vector2 ScaleOrigin { get; set; }
		public override Vector2 Offset
		{
			get { return _Button.Offset; }
			set { _Button.Offset = value; }
		}

		public PlayerJourneyPageArrow(ParsedPackage package) : base(package, true, false)
		{
			_Notifier = new Notifier<IButtonListener>();
			// Matching is by name suffix, so a sprite named "LeftArrowPressed" is not picked here,
			// because it ends in "ArrowPressed" rather than "Arrow".
			Sprite arrowSprite = Get<Sprite>(s => s.Name.EndsWith("Arrow"));
			Sprite arrowPressedSprite = Get<Sprite>(s => s.Name.EndsWith("ArrowPressed"));
			// The cast to string selects the name-based overload of Get rather than the predicate
			// overload.
			_Button = Get<Button>((string)null);
			_Button.SetSprite(Button.ButtonSprites.LIT, arrowSprite);
			_Button.SetSprite(Button.ButtonSprites.LIT_PRESSED, arrowPressedSprite);

			// Input stays off until the owner calls SetEnabled(true).
			_Button.InputEnabled = false;
			_Button.OnRelease += OnReleased;
			_Button.OnPress += OnPress;
		}

		private void OnPress(ClickableObject obj)
		{
		}

		private void OnReleased(ClickableObject obj)
		{
			// The arrow passes itself as the sender, so a listener can compare it against its own
			// arrow references.
			_Notifier.Invoke<IButtonListener>(s => s.OnButtonRelease(this));
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		/// <summary>
		/// The origin is kept in ScaleOrigin for reading and is also handed to the inner button.
		/// </summary>
		public void SetWorldScaleOrigin(Vector2 worldOrigin)
		{
			ScaleOrigin = worldOrigin;
			_Button.SetWorldScaleOrigin(worldOrigin);
		}

		public void RegisterListener(IButtonListener listener)
		{
			_Notifier.Register(listener);
		}

		public void DeregisterListener(IButtonListener listener)
		{
			_Notifier.Deregister(listener);
		}

		public void SetEnabled(bool toEnable)
		{
			_Button.InputEnabled = toEnable;
		}

		public void ConfigChanged(Dictionary<string, object> data)
		{
		}
	}
}
