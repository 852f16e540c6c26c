namespace HF08.Scenes
{
    using System;
    using System.Linq;
    using Core.Common.Helper;
    using Core.Interfaces.Core;
    using Core.Interfaces.Core.Audio;
    using Core.Interfaces.Transitions;
    using HF08.Stage1.Interfaces;
    using Kraken.Core;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Layout;

    /// <summary>Scene where wheels has been hit enough.</summary>
    public sealed class HF08Scene2 : Scene, IResettable
    {
        /// <summary>Gets the left spark animation.</summary>
        public AnimSprite LeftSparks { get; private set; }

        /// <summary>Gets the center spark animation.</summary>
        public AnimSprite CenterSparks { get; private set; }

        /// <summary>Gets the right spark animation.</summary>
        public AnimSprite RightSparks { get; private set; }

        /// <summary>Gets the wheel smoke animation.</summary>
        public AnimSprite WheelSmoke { get; private set; }

        /// <summary>Gets the array of passengers in this scene.</summary>
        public IPassenger[] Passengers { get; private set; }

        /// <summary>Gets the explosion transition.</summary>
        public ITransition ExplosionTransition { get; private set; }

        /// <summary>Gets the explosion sfx.</summary>
        public ISoundEffect ExplosionSfx { get; private set; }

        /// <summary>Gets the laugh sfx.</summary>
        public ISoundEffect LaughSfx { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="HF08Scene2" /> class.</summary>
        public HF08Scene2()
            : base("HF08Scene2", true, false)
        {
            // These parts are looked up by asset name, so the names must match the layout exactly.
            this.LeftSparks = this.Get<AnimSprite>("HF08TransitionSparks-Left");
            this.CenterSparks = this.Get<AnimSprite>("HF08TransitionSparks-Center");
            this.RightSparks = this.Get<AnimSprite>("HF08TransitionSparks-Right");
            this.WheelSmoke = this.Get<AnimSprite>("HF08TransitionWheelSmoke");
            this.ExplosionSfx = this.Get<ISoundEffect>("HF08GlobalExplosionSfx");
            this.LaughSfx = this.Get<ISoundEffect>("HF08LaughSfx");
            this.Passengers = this.GetAll<IPassenger>().ToArray();
            this.ExplosionTransition = this.Get<ITransition>();
        }

        /// <summary>
        /// Updates a GameObject with the specified time passed since last update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">Time passed since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>Resets the animation sprite back to its original state.</summary>
        /// <param name="anim">The animation.</param>
        private void ResetAnimation(AnimSprite anim)
        {
            // Rewinds to the first frame and drops the frame actions that were added. Without
            // this, actions would pile up and fire again on the next play.
            anim.CurrentFrame = 0;
            anim.RemoveAllFrameActions();
            anim.Visible = false;
            anim.Playing = false;
        }

        /// <summary>
        /// The four named animations are reset directly, and then every resettable game object in
        /// the scene is reset as well.
        /// </summary>
        public void Reset()
        {
            this.ResetAnimation(this.LeftSparks);
            this.ResetAnimation(this.RightSparks);
            this.ResetAnimation(this.CenterSparks);
            this.ResetAnimation(this.WheelSmoke);
            foreach (var resettable in this.GetObjectsFromScene<GameObject>().OfType<IResettable>())
            {
                resettable.Reset();
            }
        }
    }
}
