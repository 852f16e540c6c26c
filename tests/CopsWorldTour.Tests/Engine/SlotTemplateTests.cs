using System.Linq;
using Kraken.Core;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Reels.Teaser;
using Xunit;

namespace CopsWorldTour.Tests.Engine
{
	public class SlotTemplateTests
	{
		[Fact]
		public void TheSlowDownTeaseShowsItsOverlayWhileTeasingAndHidesItWhenItStops()
		{
			HeadlessEngine.Start();
			SystemTypes.IOInstance ??= new MemoryIo();
			Container reelScreen = Container.GetContainerByName("ReelScreen") ?? new Container("ReelScreen", 0, 0, 1920, 1080);
			var reelSet = new ReelSet("TeaseReelSet");
			var controller = new TeaseReelController("TeaseController", 1, 1, 1, 1, 0, 0, 0.5, 1);
			var reel = new Reel("TeaseReel", 0, 100, 1, reelScreen, reelSet, controller);
			var tease = new SlowDownTeaseAnim(91357);
			var overlay = (AnimSprite)GraphicsManager.GetSpritesToRender().Single(s => s.Z == 91357);

			//A third scatter may still land on the next reel: the reel teases and the siren overlay plays over it
			tease.StartAnimation(reel);

			Assert.True(controller.Teasing);
			Assert.True(overlay.Visible && overlay.Playing);
			Assert.Equal(1, overlay.Alpha);

			//The last reel has landed
			tease.StopAnimation(reelSet);

			Assert.False(tease.Playing);
			Assert.False(overlay.Visible || overlay.Playing);
		}
	}
}
