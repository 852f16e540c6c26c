/*
 * Scales a named set of scene objects to fit the screen height. The constructor derives Scale as
 * ScreenContainer height over TargetHeight, and ApplyScale passes it to each listed object that
 * implements ISceneScalable.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.UI.Layout;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace CALLANIX.Modules.UI.Layout {
	[ObjectTag("SceneScalar")]
	public sealed class SceneScalar : CustomObject, ISceneScalar{

		public float Scale { 
			get; 
		}

		private readonly string[] _ObjectNames;
		
		public SceneScalar(ParsedPackage package) : base(package, true, true) {
			float targetHeight = GetValue<float>("TargetHeight");
			// E.g. a 1080-high screen with TargetHeight 720 gives a Scale of 1.5.
			Scale = Container.GetContainerByName("ScreenContainer").Height / targetHeight;

			_ObjectNames = GetArray<string>("TargetObjects");
		}

		public override void Update(TimeSpan timeSinceLastUpdate) {
			
		}

		public void ApplyScale(Dictionary<string, GameObject> sceneObjects) {
			foreach (string objectName in _ObjectNames) {
				// Returns at the first name that is missing or not scalable, leaving any remaining
				// names unscaled.
				if (!sceneObjects.ContainsKey(objectName)) {
					return;
				}

				if (!(sceneObjects[objectName] is ISceneScalable scalable)) {
					return;
				}

				scalable.ApplyScale(Scale);
			}
		}
	}
}
