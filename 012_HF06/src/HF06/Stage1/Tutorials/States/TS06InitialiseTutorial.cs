using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using HeistCore.States;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Interfaces.Shelf;
using Kraken.Core.SlotTemplate.Utils;

namespace HF06.Stage1.Tutorials.States
{
    public class TS06InitialiseTutorial : TutorialState
    {
        public TS06InitialiseTutorial()
            :base("TS06InitTutorial")
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            HF06Scene scene = GetScene<HF06Scene>();
HF06Model model = GetModel<HF06Model>();
            // Bottles are chosen in the configuration callback, so EndState is set only after the
            // tutorial UI configuration completes.
            HeistUI.SetConfiguration("HF06UIConfig-TutorialStage1", () =>
            {
                scene.Get<ICrate>().MaxBottles = model.TutorialBottles;

				IShelf[] shelves = scene.GetAll<IShelf>();
				// Seeded from the tick count, so the chosen bottles can differ between runs.
				var rng = new Random(Environment.TickCount);

				//Find maximum Zs for all shelves
				int[] maxZs = new int[shelves.Length];

				for (int i = 0; i < shelves.Length; i++) {
					IShelf shelf = shelves[i];
					// Max throws on a shelf with no bottles, and inactive bottles still count
					// towards it.
					maxZs[i] = shelf.Bottles.Max(s => s.Z);
				}

				//Get all active bottles
				List<IBottle> bottles = shelves.SelectMany(sh => sh.Bottles).Where(b => b.Active).ToList();

				var bottleIDs = new List<int>();
				for (int i = 0; i < model.TutorialBottles; i++)
				{
					//Take the IDs of the bottles whose Z is one of the maximum Zs
					var possibleBottles = bottles.Where(b => maxZs.Any(bz => bz == b.Z)).Select(bot => bot.ID).ToArray();
					// Remove any bottles that are being used by the tutorial currently
					int[] newBottleIDs = possibleBottles.Except(bottleIDs).ToArray();
					bottleIDs.Add(rng.FromCollection(newBottleIDs));
				}

				model.SetTutorialBottleIDs(bottleIDs.ToArray());
				EndState = true;
            });
        }
    }
}
