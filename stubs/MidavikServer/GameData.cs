// Stand-in for the Midavik server's game data (towns, slot games, heists, stakes, wheels, thresholds): read from MidavikData.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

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
		public StoreData Store;

		public static GameData Load(string file)
		{
			return JsonConvert.DeserializeObject<GameData>(File.ReadAllText(file));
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
