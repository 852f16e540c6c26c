/*
 * Shows an insufficient-funds popup built from a package, with a store button and a close button.
 * At construction every sprite is scaled to zero around the screen centre. Display grows the
 * sprites and the store button, then the close button. Dismiss shrinks all of them and notifies
 * listeners when the close button's tween finishes. The popup listens to all input: any press
 * while not animating dismisses it, and the store button sets StoreRequested before dismissing.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using CALLANIX.Modules.UI.Popups.Elements;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.UI.Popups
{
	[ObjectTag("InsufficientFundsPopup")]
	public sealed class InsufficientFundsPopupImpl : CustomObject, IInsufficientFundsPopup, IInputListener, IButtonListener
	{
		public bool StoreRequested { get; private set; }

		private readonly Tweener _Tweener = new Tweener(true);
		/// <summary>
		/// Package sprites that take part in the scale tweens. The store button's two sprites and
		/// the fade background are removed below, because the button is scaled as a whole and the
		/// background stays full size.
		/// </summary>
		private readonly List<Sprite> _AllSprites;
		private readonly UIButton _CloseButton;
		private readonly Button _StoreButton;

		private readonly Anchor _Anchor;

		private readonly float _AnimationDuration;
		private readonly Vector2 _CenterScaleOrigin;
		private readonly float _CloseButtonAnimationDuration;

		private readonly Notifier<IInsufficientFundsPopupListener> _Notifier =
			new Notifier<IInsufficientFundsPopupListener>();

		private bool _Animating;


		public InsufficientFundsPopupImpl(ParsedPackage package) : base(package)
		{
			_Anchor = Anchor.GetAnchorByName(Name + "-Anchor");
			_AnimationDuration = GetValue<float>("ScaleAnimationDuration");

			_AllSprites = GetAll<Sprite>();
			_CloseButtonAnimationDuration = GetValue<float>("CloseButtonAnimationDuration");

			_CloseButton = Get<UIButton>();
			_CloseButton.RegisterListener(this);

			var background = Get<Sprite>(Name + "-FadeBackground");
			var storeButton = Get<Sprite>(Name + "-StoreButton");
			var storeButtonPressed = Get<Sprite>(Name + "-StoreButtonPressed");
			var messageBox = Get<Sprite>(Name + "-Message_Box");

			_StoreButton = Get<Button>(Name + "-StoreRequestButton");
			_StoreButton.SetSprite(Button.ButtonSprites.LIT, storeButton);
			_StoreButton.SetSprite(Button.ButtonSprites.LIT_PRESSED, storeButtonPressed);
			_StoreButton.OnRelease += OnStoreButtonReleased;

			_AllSprites.Remove(storeButtonPressed);
			_AllSprites.Remove(storeButton);
			_AllSprites.Remove(background);

			// Vertical offset applied to both the anchor and the scale origin.
			var offsetZ = GetValue<float>("TopBarOffsetY");
			var center = Container.GetContainerByName("ScreenContainer");
			var absoluteCenter = center.CenterAnchor.GetAbsolutePosition();
			// Centre of the message box in its own offsets. For example, offset (100,50) with size
			// 200x100 gives (200,100). With a screen centre of (400,300), the anchor offset
			// becomes (200, 200 + offsetZ), which moves the box centre onto the screen centre.
			var objectWorldSpacePosition = new Vector2(messageBox.Offset.X + messageBox.Width / 2,
				messageBox.Offset.Y + messageBox.Height / 2);
			_Anchor.Offset = new Vector2(absoluteCenter.X - objectWorldSpacePosition.X,
				absoluteCenter.Y - objectWorldSpacePosition.Y + offsetZ);

			// Scale origin is the screen centre with the same vertical shift, so the popup grows
			// from the box's new centre.
			_CenterScaleOrigin = new Vector2(absoluteCenter.X, absoluteCenter.Y + offsetZ);

			foreach (var sprite in _AllSprites)
			{
				sprite.Scale = 0;
				sprite.SetWorldScaleOrigin(_CenterScaleOrigin);
			}

			_StoreButton.Scale = 0;
			_StoreButton.SetWorldScaleOrigin(_CenterScaleOrigin);

			_CloseButton.Scale = 0;
			// The close button first scales from a point half the box width across and half its
			// height up from the centre. Display resets it to the centre once it finishes, so the
			// dismiss shrinks it toward the centre.
			_CloseButton.SetWorldScaleOrigin(new Vector2(_CenterScaleOrigin.X + messageBox.Width / 2,
				_CenterScaleOrigin.Y - messageBox.Height / 2));

			background.Size = new Vector2(center.Width, center.Height);
			// Input priority follows the fade background's Z.
			TouchPriority = background.Z;

			// Registered for every press; removed again in Dispose.
			InputManager.RegisterInputListener(this);
		}


		private void OnStoreButtonReleased(ClickableObject obj)
		{
			StoreRequested = true;
			Dismiss();
		}


		public void Display()
		{
			// Display does not check _Animating before starting.
			_Animating = true;
			InputEnabled = true;

			_Tweener.TweenCollection(_AllSprites, new { Scale = 1 }, _AnimationDuration, 0f, true, Ease.BackOut);
			// The close button starts growing only after the store button's tween finishes, so the
			// full display takes _AnimationDuration plus _CloseButtonAnimationDuration.
			_Tweener.Tween(_StoreButton, new { Scale = 1 }, _AnimationDuration).Ease(Ease.BackOut).OnComplete(() =>
			{
				_Tweener.Tween(_CloseButton, new { Scale = 1 }, _CloseButtonAnimationDuration).Ease(Ease.BackOut)
					.OnComplete(() =>
					{
						// Only here are the buttons enabled and outside presses allowed to
						// dismiss.
						_Animating = false;
						_CloseButton.SetEnabled(true);
						_CloseButton.SetWorldScaleOrigin(_CenterScaleOrigin);
						_StoreButton.InputEnabled = true;
					});
			});
		}


		private void Dismiss()
		{
			// Nothing clears this after a dismiss, so later outside presses do not start another
			// one.
			_Animating = true;
			_CloseButton.SetEnabled(false);
			_StoreButton.InputEnabled = false;

			_Tweener.TweenCollection(_AllSprites, new { Scale = 0 }, _AnimationDuration, 0f, true, Ease.BackIn);
			_Tweener.Tween(_StoreButton, new { Scale = 0 }, _AnimationDuration).Ease(Ease.BackIn);
			// All three tweens share the same duration. Listeners are notified from the close
			// button's completion only, once per dismiss.
			_Tweener.Tween(_CloseButton, new { Scale = 0 }, _AnimationDuration).Ease(Ease.BackIn).OnComplete(() =>
			{
				InputEnabled = false;
				_Notifier.Invoke<IInsufficientFundsPopupListener>(s => { s.OnInsufficientFundsPopupDismissed(this); });
			});
		}


		public void RegisterListener(IInsufficientFundsPopupListener listener)
		{
			_Notifier.Register(listener);
		}


		public void DeregisterListener(IInsufficientFundsPopupListener listener)
		{
			_Notifier.Deregister(listener);
		}


		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}


		public override void Dispose()
		{
			base.Dispose();
			InputManager.UnRegisterInputListener(this);
		}


		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			// Every press is marked as consumed, whatever the animation state.
			shouldConsume = true;

			if (_Animating == false)
			{
				Dismiss();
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
			// Accepts every position, so presses anywhere on screen reach OnMousePress.
			return true;
		}


		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }

		public void OnButtonPress(IUIButton button)
		{
		}


		public void OnButtonRelease(IUIButton button)
		{
			// Reference comparison; releases from any other button are ignored.
			if (button == _CloseButton)
			{
				Dismiss();
			}
		}
	}
}
