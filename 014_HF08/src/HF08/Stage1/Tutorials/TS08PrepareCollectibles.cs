/*
 * Picks random tutorial collectibles. For each value tier it picks the model's configured number
 * of distinct collectibles of that tier from the scene, hands the list to the scene as
 * CollectiblesInPlay, and ends the state at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HeistCore.States;
using HF08.Scenes;
using HF08.Stage2.Data;
using HF08.Stage2.Interfaces;

namespace HF08.Stage1.Tutorials
{
    public class TS08PrepareCollectibles : TutorialState
    {
        public TS08PrepareCollectibles() : base(nameof(TS08PrepareCollectibles))
        {
        }

        /// <summary>
        /// Seeded from the tick count, so the picks vary from run to run.
        /// </summary>
        private readonly Random _Rnd = new Random(Environment.TickCount);

        protected override void OnEnter()
        {
            base.OnEnter();

            var model = GetModel<HF08Model>();
            var counts = new Dictionary<TramHeistData.ValueTier, int>
            {
                {TramHeistData.ValueTier.LOW, model.TutorialLowTierSwagItems},
                {TramHeistData.ValueTier.HIGH, model.TutorialHighTierSwagItems}
            };
            var scene = GetScene<HF08Scene3>();
            List<ITramCollectible> allCollectibles = scene.AllCollectibles;
            var activeCollectibles = new List<ITramCollectible>();
            foreach (TramHeistData.ValueTier tier in Enum.GetValues(typeof(TramHeistData.ValueTier)))
            {
                // Tiers missing from the dictionary get a count of 0, so they are skipped.
                counts.TryGetValue(tier, out int tierCount);
                for (var i = 0; i < tierCount; i++)
                {
                    // The list is rebuilt for every pick to leave out collectibles already chosen,
                    // so none is picked twice.
                    var valid = allCollectibles.Where(c => c.Tier == tier && !activeCollectibles.Contains(c)).ToList();
                    // The upper bound is exclusive. If no valid collectible is left, the count is
                    // 0 and indexing throws ArgumentOutOfRangeException.
                    ITramCollectible toActivate = valid[_Rnd.Next(0, valid.Count)];
                    activeCollectibles.Add(toActivate);
                }
            }

            scene.CollectiblesInPlay = activeCollectibles;

            EndState = true;
        }
    }
}
