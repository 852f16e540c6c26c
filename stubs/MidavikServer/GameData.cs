// Stand-in for the Midavik server's game data (towns, slot games, heists, stakes, wheels, thresholds): read from MidavikData.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace MidavikServer
{
	/// <summary>
	///     The game data the server answers from, as the data file holds it.
	/// </summary>
	public sealed class GameData
	{
		public sealed class AnnounceData
		{
			public string Project;
			public string Endpoint;
			public string MinVersion;
			public string MaxVersion;
		}

		public sealed class NewPlayerData
		{
			public long C1;
			public long C2;
			public long C3;
			public long Level;
			public long LevelProgress;
			public string Town;
			public List<Bonus> Bonuses = new List<Bonus>();
		}

		public sealed class Stakes
		{
			public long Min;
			public long Max;
			public long Default;
		}

		public sealed class Game
		{
			public string ID;
			public string Name;
			public string NRGSID;
			public long UnlockLevel;
			public long StakeMultiplier;
			public Stakes Stakes;
		}

		/// <summary>A bonus message the server holds for a player (a legacy player's bonus, for one): claimed once by its code.</summary>
		public sealed class Bonus
		{
			public string Code;
			public string BonusID;
			public long CashBonus;
			public long KeyBonus;
			public string Message;
		}

		public sealed class Heist
		{
			public string ID;
			public string Name;
			public long UnlockCost;
		}

		public sealed class Town
		{
			public string ID;
			public string HumanName;
			public string Type;
			public List<Game> Games = new List<Game>();
			public List<Heist> Heists = new List<Heist>();
		}

		public sealed class Wheels
		{
			public List<List<long>> StandardWheel;
			public List<List<long>> SuperWheel;
			public long Multiplier;
			public long SuperMultiplier;
		}

		public sealed class WheelTimer
		{
			public long IntervalSeconds;
			public long SpinsToSuperWheel;
		}

		/// <summary>A level the player reaches by levelling up: the XP it takes to the next one, and its rewards.</summary>
		public sealed class LevelRewards
		{
			public long Level;
			public long LevelProgress;
			public long Coins;
			public long Keys;
			public long MaxStake;
		}

		/// <summary>A heist's play: its most paid, two-star fraction, fixed model values and random sequences (Choices ids, one sequence per length).</summary>
		public sealed class HeistModel
		{
			public long MaxWin;
			public double TwoStarThreshold;
			public Dictionary<string, string> Values = new Dictionary<string, string>();
			public Dictionary<string, RandomSequence> RandomSequences = new Dictionary<string, RandomSequence>();
		}

		public sealed class RandomSequence
		{
			public int Choices;
			public List<int> Lengths;
		}

		public sealed class Product
		{
			public string ID;
			public long Coins;
			public long Keys;
		}

		public sealed class StoreData
		{
			public List<Product> Products = new List<Product>();
			public int BestValue;
			public int LimitedTimeOffer;
			public double LimitedTimeOfferPercentage;
		}

		public AnnounceData Announce;
		public NewPlayerData NewPlayer;
		public long LevelsPerCity;
		public Dictionary<string, long> ExpirySeconds = new Dictionary<string, long>();
		public Dictionary<string, long> HighRollerThreshold = new Dictionary<string, long>();
		public Stakes DefaultStakes;
		public Wheels FreeCreditWheels;
		public List<Town> Towns = new List<Town>();
		public WheelTimer FreeCreditWheelTimer;
		public StoreData Store;
		public Dictionary<string, HeistModel> HeistModels = new Dictionary<string, HeistModel>();

		/// <summary>A slot game's page address: {0} the game, {1} the platform.</summary>
		public string SlotGameURL;
		public List<LevelRewards> Levels = new List<LevelRewards>();

		/// <summary>
		///     Reads a data file. A file that names a "Base" data file (beside it) holds only what it changes there: its keys
		///     replace the base's, key by key (a run that begins elsewhere, e.g. a legacy player, or an older app).
		/// </summary>
		public static GameData Load(string file)
		{
			return Read(file).ToObject<GameData>();
		}

		private static JObject Read(string file)
		{
			JObject data = JObject.Parse(File.ReadAllText(file));
			if (data.Value<string>("Base") is string baseFile)
			{
				JObject merged = Read(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), baseFile));
				merged.Merge(data, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
				return merged;
			}
			return data;
		}

		public Town FindTown(string id)
		{
			return Towns.Find(t => t.ID == id);
		}

		/// <summary>The stakes of a slot game; "standard" (or a game without its own) has the default stakes.</summary>
		public Stakes GameStakes(string gameId)
		{
			foreach (Town town in Towns)
			{
				Game game = town.Games.Find(g => g.ID == gameId);
				if (game?.Stakes != null)
				{
					return game.Stakes;
				}
			}
			return DefaultStakes;
		}
	}
}
