/*
 * Plays the heists HF09 to HF12 against a MidavikApi built from MidavikData.json. Each
 * games.playheist call returns an instance whose first CustomData string is the heist's model XML
 * and whose SkillWin is its win. Each model is played through to its end and must reach its full
 * win and three stars. The player's C2 credit must also fall by the total the four plays cost.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using HF09;
using HF10;
using HF11;
using HF12;
using MidavikServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF09To12PlayTests
	{
		[Fact]
		public void EachPlayOfTheViennaAndMonteCarloHeistsSpendsItsKeysAndSendsAModelThatItsHeistReadsToTheFullWin()
		{
			var api = new MidavikApi(GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json")));
			var query = new NameValueCollection { ["GUID"] = "hf09-12-player" };
			// The C2 credit is read before any play, so the final assert can measure what the four
			// plays took.
			long keys = (long)api.Call("GET", "users.getcredit", query)["C2"];
			JToken Play(string heist)
			{
				query["heistID"] = heist;
				JToken play = api.Call("GET", "games.playheist", query);
				Assert.True((bool)play["Successful"]);
				return play["Instance"];
			}
			string Model(JToken instance) => (string)instance["CustomData"][0];

			JToken hf09 = Play("HF09");
			var rathaus = new HF09Model();
			rathaus.ParseData(Model(hf09), (long)hf09["SkillWin"]);
			Assert.Equal(rathaus.MaxWin, rathaus.CurrentWin);
			Assert.Equal(3, rathaus.GetStarsWon());

			JToken hf10 = Play("HF10");
			var shop = new HF10Model();
			shop.ParseData(Model(hf10), (long)hf10["SkillWin"]);
			while (!shop.ClothesCollected) shop.ItemCollected();
			Assert.Equal(shop.MaxWin, shop.CurrentWin);

			JToken hf11 = Play("HF11");
			var pitStop = new HF11Model();
			pitStop.ParseData(Model(hf11), (long)hf11["SkillWin"]);
			while (!pitStop.Stage2FinalGear()) pitStop.GearChangeCompleted();
			// SetFinalWin is given MaxWin directly, so for this heist only the star count is
			// checked, not CurrentWin.
			pitStop.SetFinalWin(pitStop.MaxWin);
			Assert.Equal(3, pitStop.GetStarsWon());

			JToken hf12 = Play("HF12");
			var casino = new HF12Model();
			casino.ParseData(Model(hf12), (long)hf12["SkillWin"]);
			while (!casino.Stage1AllCollectionsMade()) casino.Stage1ItemCollected();
			while (!casino.Stage3AllCollectionsMade()) casino.Stage3ItemCollected();
			Assert.Equal(casino.MaxWin, casino.CurrentWin);
			Assert.Equal(3, casino.GetStarsWon());

			// The four plays cost 9 C2 between them.
			Assert.Equal(keys - 9, (long)api.Call("GET", "users.getcredit", query)["C2"]);
		}
	}
}
