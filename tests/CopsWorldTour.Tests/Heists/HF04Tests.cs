/*
 * Tests the shop heist. One test parses the model's heist data and checks its pay and stars. The
 * other builds the shop scene from the built packs and hits a till's door through its input
 * listener.
 */
using HF04;
using HF04.Scenes;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF04Tests
	{
		[Fact]
		public void ShopTakesTillAndCashHitsAndPaysEachCoinTap()
		{
			var model = new HF04Model();
			// The total win is 500 with a two-star threshold of 0.6, which is 300. Each coin pays
			// 100, so 1, 3 and 5 coins give 1, 2 and 3 stars.
			model.ParseData("<Heist><Timer>20</Timer><TillHits>30,28</TillHits><CashHits>2,3</CashHits><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 500);

			Assert.Equal(20f, model.TimerDuration);
			Assert.Equal(30, model.GetHitsToBreakDoor(0));
			Assert.Equal(28, model.GetHitsToBreakDoor(1));
			Assert.Equal(2, model.GetTapsForCoinPile(0));
			Assert.Equal(3, model.GetTapsForCoinPile(1));

			Assert.Equal(100, model.CoinCollected());
			Assert.Equal(1, model.GetStarsWon());
			model.CoinCollected();
			model.CoinCollected();
			Assert.Equal(300, model.CurrentWin);
			Assert.Equal(2, model.GetStarsWon());
			model.CoinCollected();
			model.CoinCollected();
			Assert.Equal(500, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}

		/// <summary>
		/// The shop's scene from the built packs, a till whose door takes 30 hits: its screen stays whole at the first hit
		/// and cracks by the door's fifteenth
		/// </summary>
		[Fact]
		public void ATillsScreenStaysWholeAtTheFirstHitOnItsDoorAndCracksHalfwayToBreakingIt()
		{
			HeadlessEngine.Start();
			// Containers and anchors are made only when missing, and only those made here are
			// disposed, so shared engine state stays as other tests left it.
			Container screen = Container.GetContainerByName("ScreenContainer") == null ? new Container("ScreenContainer", 0, 0, 1920, 1080) : null;
			Anchor offset = Anchor.GetAnchorByName("LobbyScreenOffsetAnchor", false) == null ? new Anchor("LobbyScreenOffsetAnchor", 0, 0) : null;
			HeadlessEngine.LoadPacks("Graphics/Fonts", "Graphics/HeistWide", "Graphics/HF04", "XML/XHF04");
			// These assemblies must be registered so the scene's custom object types resolve.
			CustomObjectStorage.Register(new[] { typeof(HF04Scenario).Assembly, typeof(HeistCore.UI.HFUICore).Assembly, typeof(global::Core.Data.Constants).Assembly });

			var scene = new HF04Scene();
			var till = scene.Tills[0];
			// Setting MaxStage overrides the layout's value, which makes 15 hits exactly halfway.
			till.TillDoor.MaxStage = 30;
			till.Activate();
			var door = (IInputListener)till.TillDoor;
			door.OnMousePress(1, till.TillDoor.HitBox.Center(), out _);
			var cracked = ((CustomObject)till).Get<Sprite>("HF04Till0-CrackedScreen");
			// Visibility is captured after the first hit, before any more.
			bool crackedAtFirstHit = cracked.Visible;
			// Fourteen more presses make 15 in all, which the asserts check against CurrentStage.
			for (int i = 1; i < 15; i++) door.OnMousePress(1, till.TillDoor.HitBox.Center(), out _);
			scene.Dispose();
			offset?.Dispose();
			screen?.Dispose();

			Assert.False(crackedAtFirstHit);
			Assert.Equal(15, till.TillDoor.CurrentStage);
			Assert.True(cracked.Visible);
		}
	}
}
