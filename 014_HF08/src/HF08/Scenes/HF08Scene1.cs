namespace HF08.Scenes
{
    using System;
    using System.Linq;
    using Core.Common.Helper;
    using Core.Interfaces.Core;
    using Core.Interfaces.Transitions;
    using HF08.Stage1.Interfaces;
    using Kraken.Core.Layout;

    /// <summary>
    /// A scene for HF08.
    /// </summary>
    public class HF08Scene1 : Scene, IResettable
    {
        /// <summary>Gets array of wheels.</summary>
        public IWheel[] Wheels { get; }

        /// <summary>Gets the black transition.</summary>
        public ITransition BlackTransition { get; }

        /// <summary>Initializes a new instance of the <see cref="HF08Scene1" /> class.</summary>
        public HF08Scene1()
            : base("HF08Scene1", true, false)
        {
            // Resolved once at construction, so wheels added to the scene later are not included.
            this.Wheels = this.GetAll<IWheel>().ToArray();
            this.BlackTransition = this.Get<ITransition>();
        }

        /// <summary>
        /// Updates a GameObject with the specified time passed since last update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">Time passed since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Reset()
        {
            // Forwards Reset to every game object in the scene that implements IResettable.
            // Objects that don't are left as they are.
            foreach (var resettable in this.GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<IResettable>())
            {
                resettable.Reset();
            }
        }
    }
}
