using System.Linq;
using System.Reflection;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.SlotTemplate.Music;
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

		[Fact]
		public void SettingTheSlotMusicsVolumeDuringAFadeFinishesTheFadeToTheNewTrack()
		{
			HeadlessEngine.Start();
			FieldInfo active = typeof(GameMusic).GetField("_ActiveMusic", BindingFlags.NonPublic | BindingFlags.Static);
			FieldInfo next = typeof(GameMusic).GetField("_NextMusic", BindingFlags.NonPublic | BindingFlags.Static);
			typeof(GameMusic).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { 0.6f, 0.3f, AudioService.Channels.CHANNEL_16, AudioService.Channels.CHANNEL_15 });
			GameMusic.PlayMusic("Audio/T01", fade: false);
			var first = (IAudioPlayer)active.GetValue(null);
			GameMusic.PlayMusic("Audio/T02");
			var second = (IAudioPlayer)next.GetValue(null);

			//The slot's theme is turned down before the two seconds' fade is over: the fade ends at once, the new track playing
			GameMusic.SetVolume(true);

			Assert.True(first.IsDisposed());
			Assert.Same(second, active.GetValue(null));
		}
	}
}
