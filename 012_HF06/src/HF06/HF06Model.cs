/*
 * Holds the pub heist's tunable settings and the state of one run. ParseData reads the server
 * string into a parser and takes its time limit. From the parser it builds the shelf layout, the
 * bottle order and a count of each shelved bottle ID. BottleCollected and BottleDropped then step
 * through that order: they share _BottleIndex and lower the counts, and collecting also adds cash
 * to CurrentWin. A second index walks the tutorial IDs given to SetTutorialBottleIDs. ParseData
 * must run before any member that reads the parser, the arrays or the dictionary.
 */
using Core.Common.Attributes.Heist;
using Core.Data.Server.Responses;
using Core.Interfaces.Heist;
using HeistReaders;
using HeistReaders.Heists;
using System.Collections.Generic;
using System.Linq;

namespace HF06
{
	public class HF06Model : IHeistModel
	{
		[Editable(Value = "30", Min = "1", Max = "240", Description = "Time (seconds) to complete Pub")]
		public double PubTotalSeconds { get; set; } = 30;

		[Editable(Value = "10", Min = "1", Max = "18", Description = "Amount of bottles to find")]
		public int BottlesToFind { get; set; } = 10;

		[HeistTutorial]
		public bool TutorialActive { get; set; } = true;

		[Editable(Value = "2", Min = "1", Max = "10", Description = "How many bottle used by tutorial.")]
		public int TutorialBottles { get; set; } = 2;

		private Hf06PubParser _Model;
		private HF06BottleData _BottleData;
		private int[] _Order;
		private int _BottleIndex;
		private Dictionary<int, int> _RequiredBottleIDCount;
		private int[] _TutorialBottleIDs;
		private int _TutorialIndex;

        public long CurrentWin { get; private set; }
        
        public long MaxWin { get; private set; }

        /// <summary>
        /// With a MaxWin of 0 this double division gives NaN or Infinity instead of throwing.
        /// </summary>
        public double PercentageWon => (double)CurrentWin / (double)MaxWin;

        public long GetStarsWon()
        {
            return _Model.StarsWon(CurrentWin);
        }

        public void ParseData(string serverString, long maxWin)
        {
	        _Model = new Hf06PubParser();
	        _Model.Read(serverString, maxWin);
            MaxWin = maxWin;

			PubTotalSeconds = _Model.Time;

			_BottleData = Hf06PubParser.GenerateBottleList(_Model.Steps, _Model.Bottles, _Model.ShelfCount, _Model.ShelfPositions, _Model.CoveringBottles);

			BottlesToFind = _BottleData.BottlesToFind;
			_Order = _BottleData.Order.ToArray();
			Shelves = _BottleData.Shelves.Select(s => s.ToArray()).ToArray();

			_RequiredBottleIDCount = new Dictionary<int, int>();

			// Counts how often each ID appears across all shelves; for example, shelves {3,5} and
			// {3} give 3→2 and 5→1.
			foreach (var bottle in Shelves.SelectMany(s => s))
			{
				if (!_RequiredBottleIDCount.ContainsKey(bottle)) _RequiredBottleIDCount.Add(bottle, 0);
				_RequiredBottleIDCount[bottle]++;
			}

			FrontOnShelf = _BottleData.CoveringShelves.ToArray();
			for (int i = 0; i < FrontOnShelf.Length; i++)
			{
				// Replaces each CoveringShelves value with the shelf length minus that value; a
				// shelf of 6 bottles with a value of 2 becomes 4. CoveringShelves must have no
				// more entries than Shelves.
				FrontOnShelf[i] = Shelves[i].Length - FrontOnShelf[i];
			}
        }

		/// <summary>
		/// Valid only while _BottleIndex is still inside _Order.
		/// </summary>
		public int BottleID => _Order[_BottleIndex];

		public int[][] Shelves { get; private set; }
		public int[] FrontOnShelf { get; private set; }

		public int Rounds => BottlesToFind;

		public bool IsBottleAvailable(int bottleID)
		{
			// IDs that never appeared on a shelf have no entry, so the indexer throws
			// KeyNotFoundException for them.
			return _RequiredBottleIDCount[bottleID] > 0;
		}

		public long BottleCollected()
		{
			// The cash is worked out from the index before it advances. The count is lowered while
			// BottleID still names the bottle just collected.
			long bonus = _Model.GetCashForBottle(BottlesToFind, _BottleIndex);
			CurrentWin += bonus;
			_RequiredBottleIDCount[BottleID]--;
			_BottleIndex++;

			return bonus;
		}

		public void BottleDropped(int bottleID)
		{
			_RequiredBottleIDCount[bottleID]--;
			// The order advances only when no copies of the ID remain; an ID counted twice needs
			// two decrements before the index moves.
			if (_RequiredBottleIDCount[bottleID] <= 0) _BottleIndex++;
		}

		public void SetTutorialBottleIDs(int[] tutorialBottleIDs)
		{
			_TutorialBottleIDs = tutorialBottleIDs;
		}

		public int GetTutorialBottleID()
		{
			return _TutorialBottleIDs[_TutorialIndex];
		}

		public void TutorialBottleCollected() => _TutorialIndex++;
	}
}
