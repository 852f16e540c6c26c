/*
 * Top bar background that shimmers and swallows input. The constructor finds the bar sprite,
 * attaches a ShimmerShader configured from package values, takes the sprite's Z as touch priority
 * and registers with the InputManager. Every press it receives is reported as handled and
 * consumed, so touches do not pass through the bar to whatever lies beneath.
 */
using System;
using System.Collections.Generic;
using Core.Common.Objects.Shaders;
using Core.Interfaces.UI.Components;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;

namespace CALLANIX.Modules.UI.TopBar.Components {
	[ObjectTag("BackgroundComponent")]
	public class BackComponent : CustomObject, IUIComponent, Kraken.Core.Interfaces.IInputListener {

		private readonly Sprite _Background;
		private readonly ShimmerShader _ShimmerShader;
		
		public BackComponent(ParsedPackage package) : base(package, true, false) {
			_Background = Get<Sprite>(Name + "-TopBarBase");
			float shimmerThickness = GetValue<float>("ShimmerThickness");
			float shimmerSpeed = GetValue<float>("ShimmerSpeed");
			int minShimmer = GetValue<int>("ShimmerMinTime");
			int maxShimmer = GetValue<int>("ShimmerMaxTime");
			string shimmerTexture = GetValue<string>("ShimmerTexture");
			
			_ShimmerShader = new ShimmerShader(_Background, shimmerTexture, shimmerThickness, shimmerSpeed, minShimmer, maxShimmer);
			_Background.SetCustomShader(_ShimmerShader);

			TouchPriority = _Background.Z;
			InputManager.RegisterInputListener(this);
		}

		public override void Update(TimeSpan timeSinceLastUpdate) {
			
		}

		public void SetEnabled(bool toEnable) {
			// Only input is toggled here; visibility is set separately by the caller. InputEnabled
			// starts false, so the bar ignores presses until this is called with true, as
			// UIComponentConfig.Apply does.
			InputEnabled = toEnable;
		}
		
		public void ConfigChanged(Dictionary<string, object> data) {
			
		}
		
		public bool OnMousePress(int id, Vector2 position, out bool shouldConsume, object data = null) {
			//Prevent touches passing through the bar
			shouldConsume = true;
			return true;
		}

		public void CancelPress(object data = null) {
			
		}

		public bool OnMouseMove(int id, Vector2 position, object data = null) {
			//Return true to follow drag events, or false to return
			return true;
		}

		public void OnMouseRelease(int id, Vector2 position, object data = null) {
		}

		public bool PerformHitTest(Vector2 position) {
			// Builds the hit rectangle from the sprite's top-left position and its bottom-right
			// corner.
			return new Rect(_Background.X, _Background.Y, _Background.BottomRight.X, _Background.BottomRight.Y).Contains(position);
		}

		#region IInputListener
		public bool InputEnabled { get; set; }

		public int TouchPriority { get; set; }
		#endregion
	}
}
