namespace HF08.Scenes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Common.Helper;
    using Core.Interfaces.Core;
    using Core.Interfaces.Core.Audio;
    using HeistCore.Interfaces.WinDisplay;
    using HF08.Stage2.Interfaces;
    using Kraken.Core;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Layout;

    /// <summary>Scene3 of HF08.</summary>
    public class HF08Scene3 : Scene, IResettable
    {
        /// <summary>Gets a list of all collectables in this scene.</summary>
        public List<ITramCollectible> AllCollectibles { get; private set; }

        /// <summary>Gets a list of all collectables that are still in the fron area.</summary>
        public List<ITramCollectible> CollectiblesInPlay { get; set; }

        /// <summary>Gets the value creator.</summary>
        public IValueCreator ValueCreator { get; private set; }

        /// <summary>Gets the collect sfx.</summary>
        /// <value>
        /// The collect sfx.
        /// </value>
        public ISoundEffect CollectSfx { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="HF08Scene3" /> class.  </summary>
        public HF08Scene3()
            : base("HF08Scene3", true, false)
        {
            // AllCollectibles is the fixed set found at construction. CollectiblesInPlay starts
            // empty and holds only those still in the front area.
            this.AllCollectibles = this.GetAll<ITramCollectible>().ToList();
            this.CollectSfx = this.Get<ISoundEffect>("HF08CollectSfx");
            this.ValueCreator = this.Get<IValueCreator>();
            this.CollectiblesInPlay = new List<ITramCollectible>();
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
            // Cleared before the objects reset, so no collectible from the previous round counts
            // as in play.
            this.CollectiblesInPlay.Clear();
            // ToList snapshots the query before any Reset runs, so a reset that changes the
            // scene's objects can't break the enumeration.
            foreach (var resettable in this.GetObjectsFromScene<GameObject>().OfType<IResettable>().ToList())
            {
                resettable.Reset();
            }
        }

        /// <summary>
        /// Releases the resources of the scene.
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed first, then the lists are emptied and the value creator is
            // dropped. The scene is not usable after this.
            base.Dispose();
            this.AllCollectibles.Clear();
            this.CollectiblesInPlay.Clear();
            this.ValueCreator = null;
        }
    }
}
