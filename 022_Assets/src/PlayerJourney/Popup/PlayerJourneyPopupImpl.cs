/*
 * Shows a modal popup that presents a PlayerJourneyStep as pages, with page lights, left and right
 * arrows and a close button. The constructor finds its children by name, centres the popup on the
 * screen, zeroes every scale and registers itself for swipe and global input. Display builds the
 * pages and lights, places the arrow scale origins and starts AnimateIn. Button listeners are only
 * registered and the controls enabled when the close button's grow tween completes. Each page
 * change disables all controls until the pages call OnPlayerJourneyPageInView. Closing cancels the
 * running tweens and shrinks everything, then notifies listeners and the one-shot OnStepComplete
 * at the end of the animation.
 */
using System;
using Core.Common.Helper;
using Core.Data.PlayerJourney;
using Core.Interfaces.Core.Input;
using Core.Interfaces.PlayerJourney;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace PlayerJourney.Popup
{
	[ObjectTag("PlayerJourneyPopup")]
	public sealed class PlayerJourneyPopupImpl : CustomObject, IPlayerJourneyPopup, IButtonListener, IPlayerJourneyPageListener, IPlayerJourneySwipeListener, IInputListener
	{
		/// <summary>
		/// This is a one-shot callback. AnimateOut invokes it and then sets it back to null.
		/// </summary>
		public Action<PlayerJourneyStep> OnStepComplete { get; set; }

		//POPUP COMPONENTS
		private readonly Notifier<IPlayerJourneyPopupListener> _Notifier = new Notifier<IPlayerJourneyPopupListener>();
		private readonly PlayerJourneySwipeDetector _SwipeDetector;
		private readonly Tweener _Tweener = new Tweener(true);

		//POPUP VIEW COMPONENTS
		private readonly PlayerJourneyLights _Lights;
		private readonly PlayerJourneyPages _Pages;
		private readonly PlayerJourneyPageArrow _LeftArrow;
		private readonly PlayerJourneyPageArrow _RightArrow;
		private readonly NinePatchSprite _Background;
		private readonly NinePatchSprite _Inset;
		private readonly Sprite _FadeBackground;
		private readonly IUIButton _CloseButton;

		//ANCHORS / CONTAINERS
		private readonly Container _BackgroundContainer;
		private readonly Anchor _PopupAnchor, _CloseButtonAnchor;
		private PlayerJourneyStep _PlayerJourneyStep;

		//ANIMATION CONSTANTS
		private readonly float _AnimationDuration, _CloseButtonDelay, _LeftArrowDelay, _RightArrowDelay;
		private readonly Vector2 _CenterScreen;
		private readonly float _MaxLightWidth, _MaxArrowOffsetX, _MinArrowOffsetX;
		private Vector2 _LeftArrowScaleOrigin, _RightArrowScaleOrigin;

		public PlayerJourneyPopupImpl(ParsedPackage package)
			: base(package, true, false)
		{
			// Every child is looked up as "{Name}-suffix", so the package must name its objects
			// after this popup.
			_SwipeDetector = Get<PlayerJourneySwipeDetector>($"{Name}-PlayerJourneySwipeDetector");
			_Lights = Get<PlayerJourneyLights>($"{Name}-Lights");
			// Suffix _0 is used as the left arrow and _1 as the right arrow.
			_LeftArrow = Get<PlayerJourneyPageArrow>($"{Name}-PlayerJourneyPageArrow_0");
			_RightArrow = Get<PlayerJourneyPageArrow>($"{Name}-PlayerJourneyPageArrow_1");
			_CloseButton = Get<IUIButton>($"{Name}-CloseButton");
			_Background = Get<NinePatchSprite>($"{Name}-Background");
			_Inset = Get<NinePatchSprite>($"{Name}-Inset");
			_FadeBackground = Get<Sprite>($"{Name}-FadeBackground");
			_Pages = Get<PlayerJourneyPages>($"{Name}-Pages");

			_PopupAnchor = Anchor.GetAnchorByName($"{Name}-Anchor", true);
			_CloseButtonAnchor = Anchor.GetAnchorByName($"{_CloseButton.Name}-Anchor", true);
			_BackgroundContainer = Container.GetContainerByName($"{_Background.Name}-Container");
			Container insetContainer = Container.GetContainerByName($"{_Inset.Name}-Container");
			Container screenContainer = Container.GetContainerByName("ScreenContainer");
			// This absolute screen centre positions the popup and serves as the scale origin. For
			// example, with a centre of (640,360) and a 400x300 background container at offset
			// (20,10), the popup centre is (220,160) and the anchor offset becomes (420,200).
			_CenterScreen = screenContainer.CenterAnchor.GetAbsolutePosition();

			// These origins are relative to the background container's top-left corner. Display
			// adds that anchor's absolute position to them.
			_LeftArrowScaleOrigin = GetValue<Vector2>("LeftArrowScaleOrigin");
			_RightArrowScaleOrigin = GetValue<Vector2>("RightArrowScaleOrigin");

			_AnimationDuration = GetValue<float>("AnimationDuration");
			_CloseButtonDelay = GetValue<float>("CloseButtonDelay");
			_LeftArrowDelay = GetValue<float>("LeftArrowDelay");
			_RightArrowDelay = GetValue<float>("RightArrowDelay");

			// These three values drive the arrow clamping in Display.
			_MaxLightWidth = GetValue<float>("MaxLightsWidth");
			_MinArrowOffsetX = GetValue<float>("MinArrowOffsetX");
			_MaxArrowOffsetX = GetValue<float>("MaxArrowOffsetX");

			//SCREEN BACKGROUND IS DIFFERENT FROM THE SPRITE SIZE, SO SET IT CORRECTLY
			_FadeBackground.Size = screenContainer.Bounds.Zw;

			//WORK OUT WHERE THE POPUP CENTER SHOULD BE, BASED ON THE CONTAINER ORIGIN POSITION (0,0)...MAY NEED REVISIT
			Vector2 popupCenter = new Vector2(_BackgroundContainer.Width / 2f + _BackgroundContainer.Offset.X,
																				_BackgroundContainer.Height / 2f + _BackgroundContainer.Offset.Y);

			//..AND THEN OFFSET THE POPUP BASED ON THE SCREEN CENTER
			_PopupAnchor.Offset = new Vector2(_CenterScreen.X - popupCenter.X, _CenterScreen.Y - popupCenter.Y);

			//SET THE SCALE ORIGIN OF THE POPUP, TO BE THE CENTER OF THE SCREEN
			_Background.SetWorldScaleOrigin(_CenterScreen);
			_Inset.SetWorldScaleOrigin(_CenterScreen);

			//INITIAL SCALE SET TO ZERO, BECAUSE OF ANIMATION
			if (_CloseButton is IScalable component)
				component.ScaleX = component.ScaleY = component.Scale = 0;

			// Everything starts at zero scale so that AnimateIn can grow it from nothing.
			_Background.ScaleX = _Background.ScaleY = 0f;
			_Inset.ScaleX = _Inset.ScaleY = 0f;
			_LeftArrow.ScaleX = _LeftArrow.ScaleY = 0f;
			_RightArrow.ScaleX = _RightArrow.ScaleY = 0f;
			_Pages.ScaleX = _Pages.ScaleY = 0f;
			_Lights.ScaleX = _Lights.ScaleY = 0f;
			// The fade background tweens up to 0.7 alpha on entry and back down to 0 on exit.
			_FadeBackground.Alpha = 0;
			_SwipeDetector.RegisterListener(this);
			// Dispose unregisters this input listener. The swipe registration has no matching
			// deregistration in this class.
			InputManager.RegisterInputListener(this);
			// The popup takes the fade background's Z as its touch priority.
			TouchPriority = _FadeBackground.Z;
			InputEnabled = true;
		}

		/// <summary>
		/// The step is stored so that the completion callbacks in AnimateOut can report it.
		/// </summary>
		public void Display(PlayerJourneyStep step)
		{
			_PlayerJourneyStep = step;

			_Pages.RegisterListener(this);
			_Pages.Generate(_PlayerJourneyStep);
			_Pages.SetWorldScaleOrigin(_CenterScreen);
			// Pages and lights are zeroed again after generation so that they grow in together
			// with the rest of the popup.
			_Pages.ScaleX = _Pages.ScaleY = 0;

			//GENERATE CORRECT AMOUNT OF PAGES
			_Lights.Generate(_Pages.Count);
			_Lights.SetPageLight(_Pages.CurrentPage);
			_Lights.SetWorldScaleOrigin(_CenterScreen);
			_Lights.ScaleX = _Lights.ScaleY = 0;

			// With zero or one page, swiping and both arrows are turned off. AnimateIn enables the
			// arrows only when there is more than one page.
			if (_Pages.Count <= 1)
			{
				_SwipeDetector.SetEnabled(false);
				_LeftArrow.SetEnabled(false);
				_RightArrow.SetEnabled(false);
			}

			//CLAMP ARROWS TO POPUP
			if (_Lights.Width > _MaxLightWidth)
			{
				// s is the overflow, and each arrow moves outward by half of it. For example, a
				// width of 500 against a maximum of 400 gives s=100. A left arrow at 60 moves to
				// 10, then is clamped up to MinArrowOffsetX if that value is larger.
				float s = _Lights.Width - _MaxLightWidth;

				_LeftArrow.Offset = new Vector2(_LeftArrow.Offset.X - s / 2, _LeftArrow.Offset.Y);
				_RightArrow.Offset = new Vector2(_RightArrow.Offset.X + s / 2, _RightArrow.Offset.Y);

				//CLAMP TO THE MAX ARROW OFFSETS
				if (_LeftArrow.Offset.X < _MinArrowOffsetX)
				{
					_LeftArrow.Offset = new Vector2(_MinArrowOffsetX, _LeftArrow.Offset.Y);
				}

				if (_RightArrow.Offset.X > _MaxArrowOffsetX)
				{
					_RightArrow.Offset = new Vector2(_MaxArrowOffsetX, _RightArrow.Offset.Y);
				}

				//CONVERT BACK TO WORLD SPACE
				_LeftArrowScaleOrigin = new Vector2(_LeftArrow.Offset.X, _LeftArrowScaleOrigin.Y);
				// Both arrow scale origins take the arrows' new X offsets and keep their
				// configured Y values.
				_RightArrowScaleOrigin = new Vector2(_RightArrow.Offset.X, _RightArrowScaleOrigin.Y);
			}

			//CONVERT BACK TO WORLD SPACE
			_LeftArrow.SetWorldScaleOrigin(_BackgroundContainer.TopLeftAnchor.GetAbsolutePosition() + _LeftArrowScaleOrigin);
			// Both arrows get world-space scale origins: the container's top-left absolute
			// position plus the relative origin.
			_RightArrow.SetWorldScaleOrigin(_BackgroundContainer.TopLeftAnchor.GetAbsolutePosition() + _RightArrowScaleOrigin);

			// The close button gets a scale origin at its anchor only when it is a GameObject.
			if (_CloseButton is GameObject component)
				component.SetWorldScaleOrigin(_CloseButtonAnchor.GetAbsolutePosition());

			AnimateIn();
		}

		private void AnimateIn()
		{
			// Page clipping is off while the popup scales and is turned back on when the close
			// button tween completes.
			_Pages.SetClipperState(false);
			_Tweener.Tween(_FadeBackground, new { Alpha = 0.7 }, _AnimationDuration, 0f, true);

			_Tweener.Tween(_Inset, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, 0f, true).Ease(Ease.BackOut);
			_Tweener.Tween(_Pages, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, 0f, true).Ease(Ease.BackOut);
			_Tweener.Tween(_Lights, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, 0f, true).Ease(Ease.BackOut);

			// The popup becomes visible when the background tween begins.
			_Tweener.Tween(_Background, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, 0f, true).Ease(Ease.BackOut).OnBegin(() => Visible = true);
			_Tweener.Tween(_LeftArrow, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, _LeftArrowDelay, true).Ease(Ease.BackOut);
			_Tweener.Tween(_RightArrow, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, _RightArrowDelay, true).Ease(Ease.BackOut);
			// Interaction begins on this tween's completion, whether or not the delayed arrow
			// tweens have finished.
			_Tweener.Tween(_CloseButton, new { ScaleX = 1, ScaleY = 1 }, _AnimationDuration, _CloseButtonDelay, true).Ease(Ease.BackOut).OnComplete(() =>
			{
				_Pages.SetClipperState(true);
				// Listeners are registered only here, so releases during the intro are not
				// handled.
				_CloseButton.RegisterListener(this);
				_LeftArrow.RegisterListener(this);
				_RightArrow.RegisterListener(this);

				_CloseButton.SetEnabled(true);
				_LeftArrow.SetEnabled(_Pages.Count > 1);
				_RightArrow.SetEnabled(_Pages.Count > 1);
			});
		}

		private void AnimateOut()
		{
			_Pages.SetClipperState(false);

			if (_CloseButton is GameObject component)
				component.SetWorldScaleOrigin(_CenterScreen);

			// On exit, the arrows and close button shrink toward the screen centre instead of
			// their own anchors.
			_LeftArrow.SetWorldScaleOrigin(_CenterScreen);
			_RightArrow.SetWorldScaleOrigin(_CenterScreen);

			//THIS WILL ANIMATE EVERYTHING IN REVERSE NOW (MADE ON FLY, SO NOT IDEAL EASE CONTROL)
			_Tweener.Tween(_FadeBackground, new { Alpha = 0 }, _AnimationDuration, 0f, true);

			_Tweener.Tween(_Background, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration, 0f, true).Ease(Ease.BackIn);
			_Tweener.Tween(_Inset, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration, 0f, true).Ease(Ease.BackIn);
			_Tweener.Tween(_Pages, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration, 0f, true).Ease(Ease.BackIn);
			_Tweener.Tween(_Lights, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration, 0f, true).Ease(Ease.BackIn);

			_Tweener.Tween(_LeftArrow, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration, 0f, true).Ease(Ease.BackIn);
			_Tweener.Tween(_RightArrow, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration, 0f, true).Ease(Ease.BackIn);
			_Tweener.Tween(_CloseButton, new { ScaleX = 0, ScaleY = 0 }, _AnimationDuration, 0f, true).Ease(Ease.BackIn).OnComplete(() =>
			{
				Visible = false;

				//CALLBACK IS TIMED WITH THE END OF THE ANIMATION, FOR ACCURATE REWARDS
				_Notifier.Invoke<IPlayerJourneyPopupListener>(s => s.OnPlayerJourneyStepComplete(_PlayerJourneyStep));
				// Popup listeners are notified first, then the callback runs. Clearing the
				// callback stops a later close from firing it again unless it is assigned anew.
				OnStepComplete?.Invoke(_PlayerJourneyStep);
				OnStepComplete = null;
			});
		}

		private void OnClosePressed()
		{
			// Swipes, listeners and buttons are shut off before the exit animation, so no further
			// page change or second close can start.
			_SwipeDetector.SetEnabled(false);

			_Pages?.DeregisterListener(this);
			_CloseButton?.DeregisterListener(this);
			_CloseButton?.SetEnabled(false);

			_LeftArrow?.DeregisterListener(this);
			_LeftArrow?.SetEnabled(false);
			_RightArrow?.DeregisterListener(this);
			_RightArrow?.SetEnabled(false);

			// Running intro tweens on these targets are cancelled before the reverse tweens are
			// added.
			_Tweener.TargetCancel(_Background);
			_Tweener.TargetCancel(_CloseButton);
			_Tweener.TargetCancel(_Inset);
			_Tweener.TargetCancel(_Pages);
			_Tweener.TargetCancel(_Lights);

			AnimateOut();
		}

		public void OnButtonPress(IUIButton button)
		{
		}

		public void OnButtonRelease(IUIButton button)
		{
			//IF SWIPING
			if (_Pages.IsCycling)
			{
				return;
			}

			// The close button is recognised by reference comparison with the stored button.
			if (button == _CloseButton)
			{
				OnClosePressed();
				return;
			}

			if (button is PlayerJourneyPageArrow ui)
			{
				// All controls stay disabled until the pages report the new page in
				// OnPlayerJourneyPageInView.
				_CloseButton?.SetEnabled(false);
				_LeftArrow?.SetEnabled(false);
				_RightArrow?.SetEnabled(false);

				_SwipeDetector.SetEnabled(false);

				if (ui == _LeftArrow)
				{
					_Pages.Previous();
				}
				else if (ui == _RightArrow)
				{
					_Pages.Next();
				}

				// The lights follow whatever page Previous or Next selected.
				_Lights.SetPageLight(_Pages.CurrentPage);
			}
		}

		/// <summary>
		/// The pages raise this callback once a transition ends. It re-enables every control.
		/// </summary>
		public void OnPlayerJourneyPageInView(int pageIndex)
		{
			//AFTER TRANSITION , RESET BUTTON INTERACTION
			_CloseButton?.SetEnabled(true);
			_LeftArrow?.SetEnabled(true);
			_RightArrow?.SetEnabled(true);

			_SwipeDetector.SetEnabled(true);
		}

		public void RegisterListener(IPlayerJourneyPopupListener listener)
		{
			_Notifier.Register(listener);
		}

		public void DeregisterListener(IPlayerJourneyPopupListener listener)
		{
			_Notifier.Deregister(listener);
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		//IGNORE BLOCKED INPUT AND CONSUME, IN CASE OF DOUBLE FIRE
		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			// Presses report no handling but ask to be consumed, so they do not pass on to objects
			// below.
			shouldConsume = true;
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

		/// <summary>
		/// Every position counts as a hit, so the popup takes all touches while input is enabled.
		/// </summary>
		public bool PerformHitTest(Vector2 position)
		{
			//CONSUME ALL INTERACTION IN THE POPUP
			return true;
		}

		public bool InputEnabled { get; set; }

		public int TouchPriority { get; set; }

		public override void Dispose()
		{
			base.Dispose();
			// The base object is disposed first, then this popup is removed from the input
			// manager.
			InputManager.UnRegisterInputListener(this);
		}

		/// <summary>
		/// Swipes follow the same cycling guard and disabling pattern as the arrows.
		/// </summary>
		public void OnPageSwipedDetected(Vector2 direction)
		{
			//IF SWIPING
			if (_Pages.IsCycling)
			{
				return;
			}

			_SwipeDetector.SetEnabled(false);
			_CloseButton.SetEnabled(false);
			_LeftArrow.SetEnabled(false);
			_RightArrow.SetEnabled(false);

			// A leftward swipe such as (-1,0) moves to the next page. A zero or positive X, as in
			// (0,1), moves to the previous page.
			if (direction.X < 0)
			{
				_Pages.Next();
			}
			else
			{
				_Pages.Previous();
			}

			_Lights.SetPageLight(_Pages.CurrentPage);
		}
	}
}
