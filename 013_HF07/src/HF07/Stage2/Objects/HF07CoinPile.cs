/*
 * Implements a tappable coin pile that advances one stage per tap, shows the sprite that matches
 * its progress, flashes that sprite briefly and moves a glint to an area set for each stage.
 * Listeners receive OnCollect on each handled press. They receive OnCompleted when the stage
 * reaches MaxStage, at which point input is switched off. MaxStage has to be set before any taps,
 * because progress is divided by it. The constructor reads sprites, glint areas, flash time and Z
 * from the package and registers for input, and Dispose unregisters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data;
using HF07.Stage2.Objects;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Effects;
using Core.Interfaces.Interaction;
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

namespace HF07.Stage2.Objects
{
	[ObjectTag("HF07CoinPile")]
	public sealed class HF07CoinPile : CustomObject, ICoinPile, IInputListener {
		
		private string _Callbacks;
		
		private readonly Sprite[] _Stages;
		
		private readonly HsvShader _Flicker;
		private readonly float _FlashSeconds;
		private Hitbox _Hitbox;
		
		private readonly List<ICoinPileListener> _Listeners = new List<ICoinPileListener>();

		private readonly IGlint _Glint;
		private readonly Rect[] _GlintAreas;
		private float _Progress;
		
		public HF07CoinPile(ParsedPackage package) : base(package, 
			true) {
			_Callbacks = Name + "-Callbacks";
			
			_Hitbox = Get<Hitbox>(Name + "-Hitbox");
			
			var sprites = GetAll<Sprite>();
			// Each sprite goes into the slot given by its name with the object name removed; for
			// example, Name+"2" goes into slot 2. Names that fail to parse go into slot 0.
			_Stages = new Sprite[sprites.Count];
			foreach (var sprite in sprites) {
				int index;
				int.TryParse(sprite.Name.Replace(Name ?? "", ""), out index);
				_Stages[index] = sprite;
			}

			var glintAreas = new List<Rect>();
			var glintIndex = 0;
			// Glint areas are read as GlintArea-0, GlintArea-1 and so on until the first missing
			// index, so the numbering must have no gaps.
			while (package.TryGetValue($"GlintArea-{glintIndex}", out Rect glintArea)) {
				glintIndex++;
				glintAreas.Add(glintArea);
			}
			_GlintAreas = glintAreas.ToArray();
			_Glint = Get<IGlint>(Name + "-Glint");
			
			// Setting Progress only after the sprites and glint are loaded leaves just the first
			// sprite visible.
			Progress = 0;

			_Flicker = new HsvShader() {
				HSVOffset = new Vector3(1, 1, 1.5f)
			};

			_FlashSeconds = package.TryGetValue("FlashSeconds", out float flashSeconds) ? flashSeconds : .05f;
			
			// Z and touch priority share one value: the named layout order from the package if one
			// is given, otherwise the object's own Z value.
			Z = TouchPriority = package.TryGetValue("Z", out string zAssetName) ? LayoutOrders.GetZValue(zAssetName) : GetValue<int>("Z");

			InputManager.RegisterInputListener(this);
		}

		public void Reset() {
			Progress = 0;
			CurrentStage = 0;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}
		
		public override void Dispose()
		{
			base.Dispose();
			_Flicker.Dispose();
			InputManager.UnRegisterInputListener(this);
		}
		
		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }
		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null)
		{
			shouldConsume = true;
			IncrementStage();
			
			// Maps progress onto the sprite array; for example, 5 sprites at progress 0.5 give
			// (5-1)*0.5 = 2.
			var index = (int) ((_Stages.Length-1) * Math.Abs(_Progress));
			var sprite = _Stages[index];
			sprite.SetCustomShader(_Flicker);
			
			new TimedCallback(TimeSpan.FromSeconds(_FlashSeconds), () => {
				sprite.SetCustomShader(null);
			}, _Callbacks);
			
			// Listeners are called from last to first, so one that deregisters itself during the
			// call does not cause the next one to be skipped.
			for (var i = _Listeners.Count - 1; i >= 0; i--) {
				_Listeners[i].OnCollect(this, position);
			}

			if (CurrentStage >= MaxStage) {
				SetActive(false);
				for (var i = _Listeners.Count - 1; i >= 0; i--) {
					_Listeners[i].OnCompleted(this);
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
			return HitBox.Contains(position);
		}

		public Rect HitBox => _Hitbox.GetGlobalRect();

		public void SetActive(bool active)
		{
			InputEnabled = active && CurrentStage < MaxStage;
		}

		public void Skip() {
			
		}

		public float Progress {
			get => _Progress;
			set {
				_Progress = value;
				var index = (int) ((_Stages.Length-1) * Math.Abs(_Progress));
				for(var i=0;i<_Stages.Length;i++) {
					_Stages[i].Visible = i == index;
				}
				
				// Any stage beyond the last glint area stops the glint instead of moving it.
				if (index < _GlintAreas.Length) {
					var newGlintArea = _GlintAreas[index];
					var offset = newGlintArea.TopLeft();
					_Glint.Offset = offset;
					_Glint.Size = newGlintArea.Size();
				} else {
					_Glint.Stop();
				}
			}
		}

		public int MaxStage { get; set; }
		public int CurrentStage { get; private set; }
		public void IncrementStage()
		{
			CurrentStage++;
			// Clamping keeps progress at or below 1; for example, MaxStage 4 gives 0.25, 0.5, 0.75
			// and then 1 over four taps.
			if (CurrentStage > MaxStage) {
				CurrentStage = MaxStage;
			}

			Progress = CurrentStage / (float)MaxStage;
		}

		public void RegisterListener(ICoinPileListener listener) {
			if (_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Add(listener);
		}

		public void DeregisterListener(ICoinPileListener listener) {
			if (!_Listeners.Contains(listener)) {
				return;
			}
			
			_Listeners.Remove(listener);
		}
	}
}
