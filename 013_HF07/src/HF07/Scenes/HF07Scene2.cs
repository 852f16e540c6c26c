/*
 * Sets up the second scene, whose reset first resets every resettable child and then shows each
 * breakable container again, left inactive.
 */
namespace HF07.Scenes {
    using Core.Common.Helper;
    using Core.Interfaces.Core;

    using HF07.Stage2.Interfaces;

    using Kraken.Core.Layout;

    using System;

    public class HF07Scene2 : Scene, IResettable {

        public HF07Scene2() : base("HF07Scene2") {
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public void Reset() {
            // Child resets run first, so the visible and inactive states set below are final and
            // override anything a child reset did.
            foreach (var container in this.GetAll<IResettable>())
                container.Reset();

            // Bring back all the containers
            foreach (var container in this.GetAll<IBreakableContainer>()) {
                container.Visible = true;
                container.SetActive(false);
            }
        }
    }
}
