using System.Linq;
using HF06;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF06Tests
	{
		[Fact]
		public void PubShelvesTheBottlesToFindAndPaysEachCollectedBottle()
		{
			var model = new HF06Model();
			model.ParseData("<Heist><Time>30</Time><Steps>4</Steps><Bottles>3</Bottles><ShelfCount>2</ShelfCount><ShelfPositions>8</ShelfPositions><CoveringBottles>1</CoveringBottles><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 800);

			Assert.Equal(30, model.PubTotalSeconds);
			Assert.Equal(4, model.Rounds);
			Assert.Equal(2, model.Shelves.Length);
			Assert.Equal(4, model.Shelves.Sum(s => s.Length));
			Assert.All(model.Shelves.SelectMany(s => s), id => Assert.InRange(id, 0, 2));
			Assert.Equal(3, model.FrontOnShelf.Sum());

			for (int i = 0; i < 4; i++)
			{
				Assert.Contains(model.BottleID, model.Shelves.SelectMany(s => s));
				Assert.True(model.IsBottleAvailable(model.BottleID));
				Assert.Equal(200, model.BottleCollected());
				Assert.Equal(new long[] { 1, 1, 2, 3 }[i], model.GetStarsWon());
			}
			Assert.Equal(800, model.CurrentWin);
		}
	}
}
