/*
 * Implements a breakable office object. Each tap advances it one damage stage, plays a smash
 * sound, flashes the current sprite and is reported to listeners. When the stage reaches MaxStage,
 * it stops taking input and shows and activates its child coin pile, then passes that pile's
 * collect and completion events on to its own listeners. Reset puts both the container and its
 * coin pile back into their hidden, inactive starting state. MaxStage has to be set before
 * tapping, because progress is divided by it.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Core.Data;
using Core.Interfaces.Core.Audio;
using HF07.Stage2.Objects;
using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using HF07.Stage2.Interfaces;
using HeistCore.Interfaces.CoinPile;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Color = System.Drawing.Color;

namespace HF07.Stage2.Objects {
	[ObjectTag("HF07OfficeBreakable")]
	public sealed class HF07OfficeBreakable : CustomObject, IBreakableContainer, ICoinPileListener, IInputListener {
		private readonly string _Callbacks;
		private readonly ICoinPile _CoinPile;

		private readonly Sprite[] _Stages;
		private readonly HsvShader _Flicker;
		private readonly float _FlashSeconds;
		private ISoundEffect _SmashSound;
		private Hitbox _Hitbox;

		private float _Progress;
		
		private readonly List<IBreakableContainerListener> _Listeners = new List<IBreakableContainerListener>();
		public HF07OfficeBreakable(ParsedPackage package) : base(package, true) {
			_Callbacks = Name + "-Callbacks";
			_Hitbox = Get<Hitbox>(Name + "-Hitbox");
			// The container listens to its own coin pile and removes itself from that pile in
			// Dispose.
			_CoinPile = Get<ICoinPile>();
			_CoinPile.RegisterListener(this);
			// Stage sprites are the ones whose names start with the object name, sorted by their
			// numeric suffix; a suffix that is not an integer makes int.Parse throw.
			_Stages = GetAll<Sprite>(s => s.Name.StartsWith(Name)).OrderBy(s => int.Parse(s.Name.Replace(Name, ""))).ToArray();
			Z = TouchPriority = package.TryGetValue("Z", out string zAssetName) ? LayoutOrders.GetZValue(zAssetName) : GetValue<int>("Z");

			_Flicker = new HsvShader() {
				HSVOffset = new Vector3(1, 1, 1.5f)
			};
			_FlashSeconds = package.TryGetValue("FlashSeconds", out float flashSeconds) ? flashSeconds : .05f;
			_SmashSound = Get<ISoundEffect>(Name + "SmashSound");
			InputManager.RegisterInputListener(this);
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}
		
		public override void Dispose()
		{
			InputManager.UnRegisterInputListener(this);
			_CoinPile.DeregisterListener(this);
			base.Dispose();
		}
		
		public void SetActive(bool active) {
			InputEnabled = active && CurrentStage < MaxStage;
			// The pile is only enabled once the container is broken, so the container and its pile
			// never have input enabled at the same time.
			_CoinPile.SetActive(active && !(CurrentStage < MaxStage));
		}

		public ICoinPile GetCoinPile() {
			return _CoinPile;
		}

		public Rect HitBox => _Hitbox.GetGlobalRect();
		
		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }
		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			shouldConsume = true;
			IncrementStage();
			
			_SmashSound.Play();
			
			// At MaxStage, progress is 1 and the last sprite is chosen; for example, 4 sprites
			// give index 3.
			var index = (int) ((_Stages.Length-1) * Math.Abs(_Progress));
			var sprite = _Stages[index];
			sprite.SetCustomShader(_Flicker);
			
			new TimedCallback(TimeSpan.FromSeconds(_FlashSeconds), () => {
				sprite.SetCustomShader(null);
			}, _Callbacks);
			
			for (int i = _Listeners.Count - 1; i >= 0; i--) {
				_Listeners[i].ContainerTapped(this);
			}

			if (CurrentStage >= MaxStage) {
				// Disabling this object before enabling the pile hands input over from the
				// container to the coins.
				SetActive(false);
				_CoinPile.Visible = true;
				_CoinPile.SetActive(true);
				for (int i = _Listeners.Count - 1; i >= 0; i--) {
					_Listeners[i].ContainerBroken(this);
				}
			}
			
			return false;
		}

		public void CancelPress(object data = null) {
			
		}

		public bool OnMouseMove(int id, Vector2 position, object data = null) {
			return false;
		}

		public void OnMouseRelease(int id, Vector2 position, object data = null) {
			
		}

		public bool PerformHitTest(Vector2 position)
		{
			// Hit testing also fails once the object is broken, whatever the value of
			// InputEnabled.
			return CurrentStage < MaxStage && HitBox.Contains(position);
		}
		
		public float Progress {
			get => _Progress;
			set {
				_Progress = value;
				var index = (int) ((_Stages.Length-1) * Math.Abs(_Progress));
				for(var i=0;i<_Stages.Length;i++) {
					_Stages[i].Visible = i == index;
				}
				
			}
		}

		public int MaxStage { get; set; }
		public int CurrentStage { get; private set; }
		public void IncrementStage()
		{
			CurrentStage++;

			Progress = CurrentStage / (float) MaxStage;
		}

		public void Reset() {
			CurrentStage = 0;
			Progress = 0;
			
			// With CurrentStage back at 0, SetActive(false) turns off input here, and the calls
			// below return the pile to its hidden, inactive starting state.
			SetActive(false);
			_CoinPile.Reset();
			_CoinPile.SetActive(false);
			_CoinPile.Visible = false;
		}

		public void RegisterListener(IBreakableContainerListener listener) {
			if (_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Add(listener);
		}

		public void DeregisterListener(IBreakableContainerListener listener) {
			if (!_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Remove(listener);
		}

		/// <summary>
		/// Passes each coin collection on to this container's listeners, reported under this
		/// container rather than under the pile.
		/// </summary>
		public void OnCollect(ICoinPile coinPile, Vector2 position) {
			for (int i = _Listeners.Count - 1; i >= 0; i--) {
				_Listeners[i].OnLootCollected(this, position);
			}
		}

		public void OnCompleted(ICoinPile coinPile) {
			for (int i = _Listeners.Count - 1; i >= 0; i--) {
				_Listeners[i].AllLootCollected();
			}
		}
	}
}
