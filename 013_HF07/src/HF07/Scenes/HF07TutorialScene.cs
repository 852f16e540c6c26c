/*
 * Sets up the tutorial scene: it looks up its text box and tutorial data at construction and, on
 * reset, resets each resettable child before hiding the safe and drawers sprites.
 */
namespace HF07.Scenes {
    using Core.Common.Helper;
    using Core.Common.Objects.Tutorials;
    using Core.Interfaces.Core;

    using HF07.Tutorials;

    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Interfaces;
    using Kraken.Core.Layout;

    using System;

    public class HF07TutorialScene : Scene, IResettable {

        public NinePatchTextBox TextBox { get; private set; }

        public HF07TutorialData Data { get; private set; }

        public HF07TutorialScene() : base("HF07TutorialScene") {
            // The text box is found by the name HF07Text, while the tutorial data is found by type
            // alone.
            this.TextBox = this.Get<NinePatchTextBox>("HF07Text");
            this.Data = this.Get<HF07TutorialData>();
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }

        public void Reset() {
            foreach (var resettable in this.GetAll<IResettable>())
                resettable.Reset();

            // Hiding comes after the child resets, so these two sprites end up hidden whatever the
            // resets set.
            this.Get<Sprite>("HF07TutorialSafe").Visible = false;
            this.Get<Sprite>("HF07TutorialDrawers").Visible = false;
        }
    }
}
