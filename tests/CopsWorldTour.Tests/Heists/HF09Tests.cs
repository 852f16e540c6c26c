/*
 * Tests the town hall heist. One test parses the model's data and follows the win down through
 * missed attempts and a failed stage 2. The other builds a stage 2 statue from scene XML and
 * checks which anchor its sprites hang from.
 */
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using HF09;
using HF09.Stage2.Objects;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF09Tests
	{
		[Fact]
		public void TownHallStartsWithTheFullWinAndLosesCashOnEveryMiss()
		{
			var model = new HF09Model();
			// The win starts at the full 1000, which gives 3 stars. The stage 1 miss takes 250,
			// leaving 750 and 2 stars. The stage 3 miss takes 187, leaving 563, which is below 0.6
			// × 1000, so 1 star. Failing stage 2 gives 0 stars.
			model.ParseData("<Heist><HookAttempts>3</HookAttempts><EscapeTime>12.5</EscapeTime><PullStrength>60</PullStrength><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(3, model.Stage1MaxAttempts);
			Assert.Equal(3, model.Stage3MaxAttempts);
			Assert.Equal(12.5f, model.Stage2DurationSeconds);
			Assert.Equal(60, model.Stage2HelicopterPresses);
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());

			model.Stage1HookAttempt();
			Assert.Equal(250, model.Stage1HookMissed());
			Assert.Equal(1, model.Stage1CurrentAttempts);
			Assert.Equal(750, model.CurrentWin);
			Assert.Equal(2, model.GetStarsWon());

			model.Stage3StatueAttempt();
			Assert.Equal(187, model.Stage3StatueMissed());
			Assert.Equal(563, model.CurrentWin);
			Assert.Equal(1, model.GetStarsWon());

			model.FailStage2();
			Assert.True(model.IsStage2Failed);
			Assert.Equal(0, model.GetStarsWon());
		}

		[Fact]
		public void Stage2StatueHangsItsSpritesFromItsAnchorSoThatTheRopeLiftsThem()
		{
			CustomObjectStorage.Register(new[] { typeof(HF09Stage2Statue).Assembly });
			var statue = new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(XElement.Parse(
				"<Scene><Anchor ReferenceName='TestStatue-Anchor'/><CustomObject Type='HF09Stage2Statue' ReferenceName='TestStatue'>" +
				"<Sprite ReferenceName='TestStatue-Main'/><Sprite ReferenceName='TestStatue-Glow'/>" +
				"</CustomObject></Scene>")) }.GetAllObjects().OfType<HF09Stage2Statue>().Single();

			// The sprite fields are private, so they are read through reflection.
			foreach (string sprite in new[] { "_Main", "_Glow" })
				Assert.Same(statue.Anchor, ((Sprite)typeof(HF09Stage2Statue).GetField(sprite, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(statue)).ParentAnchor);
		}
	}
}
