/*
 * Scene named InformationPopupScene that does no work each frame and leaves disposal to the base
 * Scene.
 */
using System;
using Kraken.Core.Layout;

namespace CALLANIX.Modules.UI.Popups.Scenes {
    public class InformationPopupScene : Scene {
        public InformationPopupScene() : base( "InformationPopupScene", true, false ) { }

        public override void Update( TimeSpan timeSinceLastUpdate ) { }
        public override void Dispose() {
            base.Dispose();
        }
    }
}
