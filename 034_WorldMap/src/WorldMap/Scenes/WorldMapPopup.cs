using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Common.Helper;
using Core.Data.GameEvents;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.HighRoller;
using Core.Interfaces.Server;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Interfaces.WorldMap;
using Core.Interfaces.WorldMap.Popup;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;
using WorldMap.Interfaces.Popup;
using Rect = Kraken.Core.Rect;

namespace WorldMap.Scenes {
	/// <summary>
	///     A scene that implements the IWorldMapPopup interface allowing it to be spawned and be a popup in the world map.
	///     This is specific to the demo app.
	/// </summary>
	public sealed partial class WorldMapPopup : Scene, IWorldMapPopup, IWorldMapSlotListener, IPopupAnimatorListener, IPressListener {
		/// <summary>
		///     A hitbox that can be used to determine if the point pressed is within the popup.
		/// </summary>
		private readonly Rect _Hitbox;

		/// <summary>
		///     List of IPopupDismissedListeners.
		///     These listeners will be notified when the popup has completely dismissed.
		/// </summary>
		private readonly List<IPopupDismissedListener> _DismissListeners = new List<IPopupDismissedListener>();

		/// <summary>
		///     List of IWorldMapPopupListeners.
		///     These listeners will be notified when clicking the enter button.
		/// </summary>
		private readonly List<IWorldMapPopupListener> _PopupListeners = new List<IWorldMapPopupListener>();

		/// <summary>
		///     The progress bar which shows how much of the town has been completed.
		/// </summary>
		private readonly IWorldProgressBar _CompletionProgressBar;

		/// <summary>
		///     Button to allow the player to enter a town.
		///     If the town has not been unlocked enabling this button will do nothing.
		/// </summary>
		private readonly Button _EnterButton;

		/// <summary>
		///     Text that denotes a locked or unlocked town.
		///     Once unlocked the show access enabled or disabled.
		/// </summary>
		private readonly TextPrinter _EnterText;

		/// <summary>
		///     The unlockable slots shown in the popup.
		/// </summary>
		private readonly IWorldMapUnlockables _Unlockables;

		/// <summary>
		///     The actions which are performed when the animation completes.
		///     This is cleared after use.
		/// </summary>
		private Action _OnAnimationComplete;

		/// <summary>
		///     The starting animation.
		/// </summary>
		private readonly IPopupAnimator _DisplayAnimator;

		/// <summary>
		///     The exit animation.
		/// </summary>
		private readonly IPopupAnimator _DismissAnimator;

		/// <summary>
		///     The manager which manages pressing anywhere around this popup scene.
		/// </summary>
		private readonly IPressHandler _PressHandler;

		/// <summary>
		///     Mute: The sound that plays when the popup is spawned.
		/// </summary>
		private readonly ISoundEffect _SpawnSound;

		/// <summary>
		///     Mute: The sound that plays when the close button is pressed.
		/// </summary>
		private readonly ISoundEffect _CloseButtonSound;

		/// <summary>
		///     Mute: The sound that plays when the enter game button is pressed.
		/// </summary>
		private readonly ISoundEffect _EnterButtonSound;

		/// <summary>
		///     Mute: The sound that plays when a slot is pressed.
		/// </summary>
		private readonly ISoundEffect _SlotButtonSound;

		/// <summary>
		///     True if this popup is currently animating.
		/// </summary>
		private bool _Animating;

		/// <summary>
		///     Store the town data that was pressed in the world view.
		/// </summary>
		private TownData _TownData;

		/// <summary>
		///     The buildings shown behind the popup for the town.
		/// </summary>
		private IWorldMapPopupBuildings _Buildings;

		/// <summary>
		///     True if the player is allowed to enter the town.
		/// </summary>
		private bool _CanEnter;

		/// <summary>
		///     True once the town elements have been created.
		/// </summary>
		private bool _Initialised;

		/// <summary>
		///     True once the popup has finished animating in.
		/// </summary>
		private bool _Spawned;

		/// <summary>
		///     The mediator allowing controlled access to services.
		/// </summary>
		private IMediator _Mediator;

		/// <summary>
		///     List of sounds that can be played should a particular town be selected.
		/// </summary>
		private readonly Dictionary<string, ISoundEffect> _TownSelectedSounds = new Dictionary<string, ISoundEffect>();

		/// <summary>
		///     Set up the popup scene
		/// </summary>
		public WorldMapPopup() : base("WorldPopupScene", true, false) {
			// The hitbox is a copy of the container bounds taken once here. Later layout changes
			// do not move it.
			_Hitbox = new Rect(Container.GetContainerByName("WorldPopupContainer").Bounds);

			_CompletionProgressBar = _SceneDescriptorGameObjectReference.Values.OfType<IWorldProgressBar>().FirstOrDefault();
			_Unlockables = _SceneDescriptorGameObjectReference.Values.OfType<IWorldMapUnlockables>().FirstOrDefault();

			_EnterButton = GetObjectFromScene<Button>("WorldPopupEnterButton");
			_EnterButton.OnRelease += OnEnterReleased;
			// The lit sprite gets its own brightening shader. Dispose frees it.
			_EnterButton.GetSprite(Button.ButtonSprites.LIT).SetCustomShader(new HsvShader {HSVOffset = new Vector3(0, 0, 0.5f)});


			_EnterText = GetObjectFromScene<TextPrinter>("WorldPopupEnterText");

			// This runs before any town data arrives, so _CanEnter is still false and the button
			// starts greyed out and inactive.
			UpdateEnterButton();

			GetObjectFromScene<Button>("WorldPopupCloseButton").OnRelease += OnCloseRelease;

			_DisplayAnimator = (IPopupAnimator) GetObjectFromScene("DisplayAnimator");
			_DisplayAnimator.Initialise(_SceneDescriptorGameObjectReference);

			_DismissAnimator = (IPopupAnimator) GetObjectFromScene("DismissAnimator");
			_DismissAnimator.Initialise(_SceneDescriptorGameObjectReference);

			_PressHandler = this.Get<IPressHandler>("WorldFullscreenInput");
			_PressHandler.RegisterListener(this);

			_SpawnSound = this.Get<ISoundEffect>("WorldSpawnSound");
			_CloseButtonSound = this.Get<ISoundEffect>(Name + "-CloseButtonSound");
			_EnterButtonSound = this.Get<ISoundEffect>(Name + "-EnterButtonSound");
			_SlotButtonSound = this.Get<ISoundEffect>(Name + "-SlotButtonSound");

			foreach (ISoundEffect effect in this.GetAll<ISoundEffect>().Where(s => s.Name.Contains("TownSelectedSound"))
				.ToList()) {
				// The key is the effect name with the "TownSelectedSound-" prefix removed, which
				// matches town IDs in Display. A second effect that yields the same key makes Add
				// throw.
				_TownSelectedSounds.Add(effect.Name.Replace("TownSelectedSound-", ""), effect);
			}
		}

		/// <summary>
		///     Set the whole thing as visile or not.
		/// </summary>
		/// <param name="toEnable"> Yes to enable, no to disable. </param>
		public void SetEnabled(bool toEnable) {
			// SetEnabled(true) during an animation still leaves input off. The animation-complete
			// handlers restore it.
			EnableButtons(toEnable && !_Animating);

			_Unlockables.SetInputEnabled(toEnable && !_Animating);
		}

		/// <summary>
		///     Set the data for the town.
		/// </summary>
		/// <param name="data"> The town data </param>
		public void SetTownData(TownData data) {
			_TownData = data;

			GetObjectFromScene<TextPrinter>("WorldPopupTitleText").Text = data.Name;

			// Elements need both the town data and the mediator, and the two setters may be called
			// in either order. Whichever arrives second builds them. Calling either setter again
			// once both are set builds the elements again.
			if (_Mediator != null) {
				CreateTownElements();
			}
		}

		/// <summary>
		///     Set the mediator in the popup allowing controlled access to services.
		/// </summary>
		/// <param name="mediator"> The mediator to set. </param>
		public void SetMediator(IMediator mediator) {
			_Mediator = mediator;

			if (_TownData != null) {
				CreateTownElements();
			}
		}

		/// <summary>
		///     Create the town slots elements.
		/// </summary>
		private void CreateTownElements() {
			// Make the background cover the whole screen
			Vector2 urPos = Container.GetContainerByName("ScreenContainer").Bounds.Zw;

			GetObjectFromScene<Sprite>("WorldBackgroundFade").Size = urPos;

			// Make some buildings
			_Buildings = _Mediator.Create<IWorldMapPopupBuildings>();
			_Buildings.Initialise(_TownData.ID);
			_Mediator.GetService<IServer>().User.GetUserCredit(OnCreditReceived);

			_Unlockables.CreateSlots(_TownData.ID, _TownData.HighRoller, _TownData.SlotData, _Mediator);
			_Unlockables.RegisterListener(this);

			_Initialised = true;
		}

		/// <summary>
		///     When credits are received from the server then we can check to see if the enter button should be enabled/disabled.
		/// </summary>
		/// <param name="data"> The user's credit data, this includes their town unlocks. </param>
		private void OnCreditReceived(UserCreditData data) {
			if (_TownData.HighRoller) {
				// High-roller towns ignore the credit data and check only the high-roller service
				// and the town's own unlocked flag.
				_CanEnter = GlobalCore.Mediator.GetService<IHighRollerService>().IsHighRoller || _TownData.Unlocked;
			} else {
				// For non-high-roller towns, any positive unlock count lets the player enter, even
				// if this town is not yet unlocked.
				_CanEnter = data.TownUnlocks > 0 || _TownData.Unlocked;
			}

			UpdateEnterButton();
			// Credits can arrive before the display animation ends. The _Spawned check keeps slot
			// input off until OnTransitionInComplete enables it.
			_Unlockables.SetInputEnabled(_CanEnter && !_Animating && _Spawned);
		}

		/// <summary>
		///     Update the enter button and text.
		///     This is usually called after a server request has occurred.
		/// </summary>
		private void UpdateEnterButton() {
			// Input needs all three conditions. Look and state depend only on _CanEnter, so a
			// locked town stays greyed out even after it has spawned.
			_EnterButton.InputEnabled = _CanEnter && !_Animating && _Spawned;
			_EnterButton.State = _CanEnter ? Button.ButtonState.ON : Button.ButtonState.INACTIVE;
			_EnterButton.Colour = _CanEnter ? Colour.White : new Colour(0.3f, 0.3f, 0.3f);
			_EnterText.Colour = _EnterButton.Colour;
		}

		/// <summary>
		///     Update the scene.
		///     Nothing here is used.
		/// </summary>
		/// <param name="timeSinceLastUpdate"> Time since the last update. </param>
		public override void Update(TimeSpan timeSinceLastUpdate) {
		}

		/// <summary>
		///     Wake the popup up, this will make this popup and all its contents visible,
		///     the animation will also begin.
		/// </summary>
		public void Display() {
			_Animating = true;
			_OnAnimationComplete = OnTransitionInComplete;

			// A town-specific sound, keyed by town ID, replaces the generic spawn sound.
			if (_TownSelectedSounds.ContainsKey(_TownData.ID)) {
				_TownSelectedSounds[_TownData.ID].Play();
			} else {
				_SpawnSound.Play();
			}

			// This needs CreateTownElements to have run already, because _Buildings is only
			// created there. The same applies to Dismiss.
			AnimateIn();

			Visible = true;
		}

		/// <summary>
		///     Animate the popup scene in.
		///     This means animate into the view, ready to be used.
		/// </summary>
		private void AnimateIn() {
			// Discards pending input so a press made before the transition cannot reach the popup
			// while it animates.
			InputManager.ClearInput();

			EnableButtons(false);
			_Unlockables.SetInputEnabled(false);
			_DisplayAnimator.RegisterListener(this);
			_DisplayAnimator.Start();
			_Buildings.AnimateIn();
		}

		/// <summary>
		///     Called when the animation has been completed.
		///     This will then re-enable the popup for further input.
		/// </summary>
		private void OnTransitionInComplete() {
			_Animating = false;
			_Spawned = true;
			_OnAnimationComplete = null;

			_DisplayAnimator.DeregisterListener(this);

			UpdateEnterButton();
			_Unlockables.SetInputEnabled(_CanEnter);
			GetObjectFromScene<Button>("WorldPopupCloseButton").InputEnabled = true;

			// The completion bar is only animated for unlocked towns.
			if (!_TownData.Unlocked) {
				return;
			}

			int unlocked = _TownData.SlotData.Count(s => s.Unlocked);
			unlocked += _TownData.HeistData.Count(s => s.PlayCount > 0);

			// Fraction of slots unlocked plus heists played. For example, 3 of 5 slots unlocked
			// and 1 of 3 heists played gives 4 / 8 = 0.5.
			_CompletionProgressBar.AnimateProgress(unlocked / (float) (_TownData.HeistData.Count + _TownData.SlotData.Count), TimeSpan.FromSeconds(2));
		}

		/// <summary>
		///     Make the popup disappear, this is usually called by the WorldMapManager
		///     and NOT the player.
		/// </summary>
		public void Dismiss() {
			InputManager.ClearInput();

			EnableButtons(false);
			_Unlockables.DeregisterListener(this);
			_Unlockables.SetInputEnabled(false);
			// Set before animating out so that outside presses are ignored from here on.
			_Animating = true;
			_OnAnimationComplete = OnDismissed;

			AnimateOut();
		}

		/// <summary>
		///     Animate the popup scene out.
		///     This means animate off screen ready to be hidden.
		/// </summary>
		private void AnimateOut() {
			// If the popup is dismissed while it is still animating in, the display animator is
			// still registered with this popup. Because _OnAnimationComplete already points at
			// OnDismissed, any completion that animator reported would count as the dismissal
			// finishing, so it is stopped first.
			_DisplayAnimator.Stop();
			_Buildings.StopAnimation();

			_CompletionProgressBar.OnTransitionOut();

			_DismissAnimator.RegisterListener(this);
			_Buildings.AnimateOut();

			_DismissAnimator.Start();
		}

		/// <summary>
		///     When the animation has been dismissed.
		///     This means this popup is hidden.
		/// </summary>
		private void OnDismissed() {
			_Animating = false;
			_OnAnimationComplete = null;

			_DismissAnimator.DeregisterListener(this);

			// Iterates over a copy so a listener can deregister during its callback.
			foreach (IPopupDismissedListener listener in _DismissListeners.ToArray()) {
				listener.OnPopupDismissed(this);
			}
		}

		/// <inheritdoc cref="IPopupAnimatorListener" />
		public void OnAnimationComplete() {
			// Runs whichever handler Display or Dismiss stored last. The handlers reset it to
			// null, so a completion that arrives between animations does nothing.
			_OnAnimationComplete?.Invoke();
		}

		/// <inheritdoc cref="IPopupAnimatorListener" />
		public void OnAnimationStart() {
		}

		/// <summary>
		///     Called when the enter button has been released (tapped/clicked)
		/// </summary>
		/// <param name="button"> The button that was released. </param>
		private void OnEnterReleased(ClickableObject button) {
			_EnterButtonSound.Play();

			// Iterates backwards so a listener can remove itself during the callback without
			// another listener being skipped.
			for (int i = _PopupListeners.Count - 1; i >= 0; i--) {
				_PopupListeners[i].OnTownSelect(_TownData);
			}

			// The event ID is the town ID with "_Enter" appended. For example, a town "T1" gives
			// "T1_Enter".
			_Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, _TownData.ID + "_Enter");
		}

		/// <inheritdoc cref="IWorldMapSlotListener" />
		public void OnSlotSelect(string slotId, string townId) {
			_SlotButtonSound.Play();

			// An unknown slotId gives null. Listeners then receive a null slot, and the event is
			// triggered with a null ID.
			TownSlotData townSlotData = _TownData.SlotData.FirstOrDefault(s => s.ID == slotId);

			for (int i = _PopupListeners.Count - 1; i >= 0; i--) {
				_PopupListeners[i].OnSlotSelected(_TownData, townSlotData);
			}

			_Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, townSlotData?.ID);
		}

		/// <summary>
		///     Called when the close button has been released (tapped/clicked)
		/// </summary>
		/// <param name="button"> The button that was released. </param>
		private void OnCloseRelease(ClickableObject button) {
			_CloseButtonSound.Play();

			for (int i = _PopupListeners.Count - 1; i >= 0; i--) {
				_PopupListeners[i].OnClose();
			}

			_Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, Name + "Close");
		}

		/// <summary>
		///     When there is press input, if the press is not inside our popup hit-box
		///     then we can assume they want to dismiss this popup.
		/// </summary>
		/// <param name="position"> Position pressed in screen coordinates. </param>
		public void OnPress(Vector2 position) {
			// Outside presses are ignored while animating in or out. They go through the close
			// path, so the popup listeners decide whether to dismiss; nothing closes the popup
			// here directly.
			if (!_Hitbox.Contains(position) && !_Animating) {
				OnCloseRelease(null);
			}
		}

		/// <inheritdoc cref="IPopup.RegisterListener(IPopupDismissedListener)" />
		public void RegisterListener(IPopupDismissedListener listener) {
			if (!_DismissListeners.Contains(listener)) {
				_DismissListeners.Add(listener);
			}
		}

		/// <inheritdoc cref="IPopup.DeregisterListener(IPopupDismissedListener)" />
		public void DeregisterListener(IPopupDismissedListener listener) {
			if (_DismissListeners.Contains(listener)) {
				_DismissListeners.Remove(listener);
			}
		}

		/// <inheritdoc cref="IWorldMapPopup.RegisterListener(IWorldMapPopupListener)" />
		public void RegisterListener(IWorldMapPopupListener listener) {
			if (!_PopupListeners.Contains(listener)) {
				_PopupListeners.Add(listener);
			}
		}

		/// <inheritdoc cref="IWorldMapPopup.DeregisterListener(IWorldMapPopupListener)" />
		public void DeregisterListener(IWorldMapPopupListener listener) {
			if (_PopupListeners.Contains(listener)) {
				_PopupListeners.Remove(listener);
			}
		}

		/// <inheritdoc cref="Scene.Dispose" />
		public override void Dispose() {
			_PressHandler.DeregisterListener(this);

			_EnterButton.GetSprite(Button.ButtonSprites.LIT).GetCustomShader().Dispose();
			_EnterButton.GetSprite(Button.ButtonSprites.LIT).SetCustomShader(null);

			base.Dispose();

			_Buildings.Dispose();
		}
	}
}
