/*
 * Tests the clothes shop heist. One test parses the model's data and checks the pay for each item
 * and the timing ranges. Two others build the shopkeeper's idle animations from inline layouts,
 * using test head textures loaded once. Those tests stop each idle partway, play it again, and
 * count its completion callbacks.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using HF10;
using HF10.Stage1.Objects.ShopKeeperAnimations;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF10Tests
	{
		[Fact]
		public void ClothesShopPaysEachItemItsServerCashAndTimesTheShopkeeperFromTheServer()
		{
			var model = new HF10Model();
			// The total win is 1000 and the two-star line is 600. After 200 + 200 the win is 400,
			// so 1 star. A third item at 300 gives 700, so 2 stars. The fourth gives 1000, so 3
			// stars, and marks the clothes collected.
			model.ParseData("<Heist><CashPerClothes>200,200,300,300</CashPerClothes><Duration>30</Duration><AlertTime>1,4</AlertTime><DistractedTime>1.5,3</DistractedTime><PeekTime>0.5,2</PeekTime><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(30f, model.TimerSeconds);
			// Each comma-separated time becomes a two-element float range.
			Assert.Equal(new[] { 1f, 4f }, model.AlertRange);
			Assert.Equal(new[] { 1.5f, 3f }, model.DistractedRange);
			Assert.Equal(new[] { 0.5f, 2f }, model.PeekRange);

			model.ItemCollected();
			model.ItemCollected();
			Assert.Equal(400, model.CurrentWin);
			Assert.Equal(1, model.GetStarsWon());

			model.ItemCollected();
			Assert.Equal(300, model.CashPerClothes);
			Assert.Equal(2, model.GetStarsWon());
			Assert.False(model.ClothesCollected);

			model.ItemCollected();
			Assert.True(model.ClothesCollected);
			Assert.Equal(1000, model.CurrentWin);
			Assert.Equal(3, model.GetStarsWon());
		}

		/// <summary>
		/// The flag is static, so the three head textures load only once per test run, whichever
		/// test starts first.
		/// </summary>
		private static bool _HeadFramesLoaded;

		/// <summary>
		/// Starts the engine headless with three frames for a shopkeeper's head and HF10's objects registered
		/// </summary>
		private static void StartWithHeadFrames()
		{
			HeadlessEngine.Start();
			if (!_HeadFramesLoaded)
			{
				_HeadFramesLoaded = true;
				// Three 64 by 64 textures are made under the pack name that the layouts'
				// TexturePack uses.
				for (int i = 0; i < 3; i++) TextureManager.LoadTexture($"HF10TestHead/{i}.png", null, 64, 64);
			}
			CustomObjectStorage.Register(new[] { typeof(HF10Scenario).Assembly });
		}

		/// <summary>
		/// The shopkeeper's look idle from a layout: its head turns (three frames), holds for the look, and turns back. It is
		/// stopped while it turns back (as the shopkeeper's Reset stops it), then played once more in full
		/// </summary>
		[Fact]
		public void ALookIdleStoppedWhileItsHeadTurnsBackPlaysItsNextLookForwardThenBackAndCompletesOnce()
		{
			StartWithHeadFrames();
			// The head animation has 3 frames at 24 fps and stops at its end, and the look holds
			// for 0.5 s.
			var xml = XElement.Parse(
				"<Scene><Anchor ReferenceName='HF10TestShopKeeperAnchor'/>" +
				"<CustomObject Type='HF10SKLookIdle' ReferenceName='HF10ShopKeeper-TESTLOOK'><AnchorName>HF10TestShopKeeperAnchor</AnchorName><LookPosition X='10' Y='20'/><LookDuration>0.5</LookDuration><DurationInSeconds>1</DurationInSeconds>" +
				"<Sprite ReferenceName='HF10ShopKeeper-TESTLOOK-BodySprite'><Texture>HF10TestHead/0.png</Texture></Sprite>" +
				"<AnimSprite ReferenceName='HF10ShopKeeper-TESTLOOK-HeadAnim'><TexturePack PackName='HF10TestHead' NumFrames='3'/><EndBehaviour>STOP_AT_END</EndBehaviour><FPS>24</FPS></AnimSprite>" +
				"</CustomObject></Scene>");
			var look = new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(xml) }.GetAllObjects().OfType<HF10SKLookIdle>().Single();
			var head = look.Get<AnimSprite>("HF10ShopKeeper-TESTLOOK-HeadAnim");
			int completed = 0;
			look.CompleteAction = () => completed++;
			MethodInfo events = typeof(EventsService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static);
			// Twenty steps of 0.05 s make 1 s, far more than the 0.125 s that 3 frames take at 24
			// fps, so the head always reaches its last frame.
			void Turn()
			{
				for (int i = 0; i < 20; i++) head.Update(TimeSpan.FromSeconds(0.05));
			}

			look.Play();
			Turn();
			// Advancing events by 2 s passes the 0.5 s hold, so the head starts turning back; one
			// more step shows a negative Fps, which means it is playing backwards.
			events.Invoke(null, new object[] { TimeSpan.FromSeconds(2), false });
			head.Update(TimeSpan.FromSeconds(0.05));
			Assert.True(head.Fps < 0);
			// Stopping mid-return is the case under test.
			look.Stop();

			look.Play();
			Turn();
			// On the replay the head plays forward at 24 fps and nothing has completed yet.
			Assert.Equal((0, 24d), (completed, head.Fps));
			events.Invoke(null, new object[] { TimeSpan.FromSeconds(2), false });
			Assert.Equal(-24d, head.Fps);
			Turn();
			// One completion and Fps back at 24 mean the stopped run added no extra callback.
			Assert.Equal((1, 24d), (completed, head.Fps));
		}

		/// <summary>
		/// The shopkeeper's blink idle from a layout, stopped while its head blinks (as the shopkeeper's Reset stops it), then
		/// played once more in full
		/// </summary>
		[Fact]
		public void ABlinkIdleStoppedWhileItsHeadBlinksCompletesItsNextBlinkOnce()
		{
			StartWithHeadFrames();
			var xml = XElement.Parse(
				"<Scene><Anchor ReferenceName='HF10TestBlinkAnchor'/>" +
				"<CustomObject Type='HF10SKBlinkIdle' ReferenceName='HF10ShopKeeper-TESTBLINK'><AnchorName>HF10TestBlinkAnchor</AnchorName><BlinkPosition X='10' Y='20'/><DurationInSeconds>1</DurationInSeconds>" +
				"<Sprite ReferenceName='HF10ShopKeeper-TESTBLINK-BodySprite'><Texture>HF10TestHead/0.png</Texture></Sprite>" +
				"<AnimSprite ReferenceName='HF10ShopKeeper-TESTBLINK-HeadAnim'><TexturePack PackName='HF10TestHead' NumFrames='3'/><EndBehaviour>STOP_AT_END</EndBehaviour><FPS>24</FPS></AnimSprite>" +
				"</CustomObject></Scene>");
			var blink = new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(xml) }.GetAllObjects().OfType<HF10SKBlinkIdle>().Single();
			var head = blink.Get<AnimSprite>("HF10ShopKeeper-TESTBLINK-HeadAnim");
			int completed = 0;
			blink.CompleteAction = () => completed++;

			blink.Play();
			// A single step of 0.05 s leaves the blink unfinished before it is stopped.
			head.Update(TimeSpan.FromSeconds(0.05));
			blink.Stop();

			blink.Play();
			for (int i = 0; i < 20; i++) head.Update(TimeSpan.FromSeconds(0.05));
			// A count of exactly 1 shows that the stopped blink did not complete as well.
			Assert.Equal(1, completed);
		}
	}
}
