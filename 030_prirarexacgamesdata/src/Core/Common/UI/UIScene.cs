/*
 * A layout scene built from a named XML reference that reports it cannot update and ignores Update
 * calls.
 */
using System;
using Kraken.Core.Layout;

namespace Core.Common.UI {
    public sealed class UIScene : Scene {
		public UIScene(string xmlReferenceName) : base(xmlReferenceName, true, true)
		{}


		public override bool CanUpdate() => false;
		public override void Update(TimeSpan timeSinceLastUpdate) {}
	}
}
