/*
 * Sets up the first heist scene by name and, at construction, fetches its transition and
 * smash-door objects so other code can reach them; its per-frame update does nothing.
 */
namespace HF07.Scenes {
    using Core.Common.Helper;
    using Core.Interfaces.Transitions;

    using HF07.Stage1.Interfaces;

    using Kraken.Core.Graphics.Glide;
    using Kraken.Core.Layout;

    using System;

    public class HF07Scene1 : Scene {

        private readonly Tweener _Tweener = new Tweener(true);

        public ITransition Transition { get; private set; }

        public ISmashDoors SmashDoors { get; private set; }

        /// <summary>
        /// The lookups run once, so both properties keep whatever the scene held when it was
        /// constructed.
        /// </summary>
        public HF07Scene1() : base("HF07Scene1") {
            this.Transition = this.Get<ITransition>();
            this.SmashDoors = this.Get<ISmashDoors>();
        }

        public override void Update(TimeSpan timeSinceLastUpdate) {
        }
    }
}
