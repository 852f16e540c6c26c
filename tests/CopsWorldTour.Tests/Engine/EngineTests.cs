/*
 * Builds engine objects directly and checks their behaviour: custom objects made from scene XML,
 * saved game values, tweens, asynchronous layout loading, scrollable lists and text wrapping.
 * TestDoor and TestKnob exist so that scene XML can create them by their tags once their assembly
 * is registered. Tests that touch static engine state, such as the IO instance and DataManager,
 * set that state up themselves, and the drawing tests start the headless engine first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Xunit;

namespace CopsWorldTour.Tests.Engine
{
	/// <summary>
	/// This tag is what the Type attribute in the scene XML names.
	/// </summary>
	[ObjectTag("TestDoor")]
	public class TestDoor : CustomObject
	{
		/// <summary>
		/// The alias lets the HitsNeeded element fill this private field; the test expects 3.
		/// </summary>
		[PackageData(Alias = new[] { "HitsNeeded" })] private int _Hits;
		/// <summary>
		/// Filled from the Frame element's X, Y, Width and Height attributes.
		/// </summary>
		[PackageData] public Rect Frame { get; set; }

		public TestDoor(ParsedPackage package) : base(package) { }

		public int Hits => _Hits;
		public TestKnob Knob => Get<TestKnob>("Door-Knob");
		/// <summary>
		/// Passing ignoreNull false makes a missing child name throw KeyNotFoundException instead
		/// of returning null.
		/// </summary>
		public TestKnob Missing() => Get<TestKnob>("Nothing", ignoreNull: false);
		public override void Update(TimeSpan timeSinceLastUpdate) { }
	}

	[ObjectTag("TestKnob")]
	public class TestKnob : CustomObject
	{
		public TestKnob(ParsedPackage package) : base(package) { }
		public override void Update(TimeSpan timeSinceLastUpdate) { }
	}

	public class EngineTests
	{
		[Fact]
		public void CustomObjectFromSceneXmlFillsPackageDataAndFindsChildrenByName()
		{
			// Registration must come before parsing, or Type='TestDoor' cannot be resolved.
			CustomObjectStorage.Register(new[] { typeof(TestDoor).Assembly });
			var xml = XElement.Parse(
				"<Scene><CustomObject Type='TestDoor' ReferenceName='Door'>" +
				"<HitsNeeded>3</HitsNeeded><Frame X='1' Y='2' Width='30' Height='40'/>" +
				"<CustomObject Type='TestKnob' ReferenceName='Door-Knob'/>" +
				"</CustomObject></Scene>");
			var scene = new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(xml) };

			// The knob is nested inside the door, yet there is exactly one TestDoor.
			var door = scene.GetAllObjects().OfType<TestDoor>().Single();

			Assert.Equal(3, door.Hits);
			Assert.Equal(30, door.Frame.Width);
			Assert.Equal("Door-Knob", door.Knob.Name);
			Assert.Throws<KeyNotFoundException>(() => door.Missing());
		}

		[Fact]
		public void DataManagerKeepsAGameValueAcrossSaveAndReload()
		{
			// The in-memory IO and StaticInit make the save go to memory that the restart helpers
			// can drop and read back.
			var io = new MemoryIo();
			SystemTypes.IOInstance = io;
			DataManager.StaticInit();
			DataManager.SetGameValue("BestWin", 125000L);

			DataManagerRestart.ForgetMemory();
			// The null result shows the value is really gone from memory, so the later read must
			// come from the saved data.
			Assert.Null(DataManager.GetGameValue("BestWin"));
			DataManagerRestart.LoadSaved();

			// The expected value is a long, so the value must come back as a long; another number
			// type would not be equal.
			Assert.Equal(125000L, DataManager.GetGameValue("BestWin"));
		}

		private class Target { public float Alpha { get; set; } }

		[Fact]
		public void TweenerMovesAValueToItsTargetOverTimeWithAnEase()
		{
			var target = new Target();
			var tweener = new Tweener(false);
			bool done = false;
			// With QuadIn the value is progress squared: 1 s of 2 s gives 0.5 squared, which is
			// 0.25.
			tweener.Tween(target, new { Alpha = 1f }, 2f).Ease(Ease.QuadIn).OnComplete(() => done = true);

			tweener.Update(TimeSpan.FromSeconds(1));
			Assert.Equal(0.25f, target.Alpha, 3);
			Assert.False(done);

			// The total of 2.5 s goes past the 2 s duration, so the value stops at 1 and
			// OnComplete runs.
			tweener.Update(TimeSpan.FromSeconds(1.5));
			Assert.Equal(1f, target.Alpha);
			Assert.True(done);
		}

		[Fact]
		public void AnAsynchronousLayoutLoadOfAMissingFileEndsTheLoading()
		{
			// The IO instance is static, so it is saved here and restored after the test.
			var io = SystemTypes.IOInstance;
			SystemTypes.IOInstance = new MemoryIo();
			LayoutIo.LoadXML("Missing.xml");
			var waited = System.Diagnostics.Stopwatch.StartNew();
			// Polling is capped at 5 s, so a load that never ends fails the test instead of
			// hanging it.
			while (LayoutIo.IsLoadingXML() && waited.Elapsed < TimeSpan.FromSeconds(5))
				System.Threading.Thread.Sleep(10);
			SystemTypes.IOInstance = io;

			Assert.False(LayoutIo.IsLoadingXML());
		}

		[Fact]
		public void ClearingAScrollableListsClipperClipsItsSpritesToTheListAgain()
		{
			HeadlessEngine.Start();
			HeadlessEngine.DefineInputEvents();
			// The list's area is 300 by 400 at the anchor's 100,200, and these are the bounds the
			// sprite should get back.
			var anchor = new Anchor("ClipList-Parent", 100, 200);
			var list = new ScrollableList(anchor, 300, 400, "ClipList");
			var sprite = new Sprite(0, new Texture { Width = 50, Height = 50 });
			list.CreateContainer(new[] { sprite });

			list.ClipperBounds = new Vector4(10, 20, 30, 40);
			// Clearing the bounds with default must give the sprites the list's own area again.
			// The value is read before disposal.
			list.ClipperBounds = default(Vector4);
			var clip = sprite.ClipperBounds;
			list.Dispose();
			anchor.Dispose();

			Assert.Equal(new Vector4(100, 200, 300, 400), clip);
		}

		[Fact]
		public void AScrollableListsProportionRunsFromTopToTheLastViewOfItsContent()
		{
			HeadlessEngine.Start();
			HeadlessEngine.DefineInputEvents();
			var anchor = new Anchor("TallList-Parent", 100, 200);
			// Both locks are off so the list scrolls both ways over content 500 wide and 900 high.
			var list = new ScrollableList(anchor, 300, 400, "TallList") { VerticalLock = false, HorizontalLock = false };
			var last = new Sprite(0, new Texture { Width = 500, Height = 300 });
			list.CreateContainer(new[] { new Sprite(0, new Texture { Width = 500, Height = 600 }) });
			list.CreateContainer(new[] { last });

			list.Proportion = new Vector2(1, 1);
			var bottom = new Vector2(last.X, last.Y);
			var proportion = list.Proportion;
			list.Dispose();
			anchor.Dispose();

			// 900 high and 500 wide in a 300 by 400 view: the end shows the last sprite at the view's bottom right
			Assert.Equal(new Vector2(100 - 200, 200 + 400 - 300), bottom);
			// The proportion reads back as set after the scroll.
			Assert.Equal(new Vector2(1, 1), proportion);
		}

		private class WrappingPrinter : TextPrinter
		{
			/// <summary>
			/// Setting the font map directly gives the printer character widths without loading a
			/// font.
			/// </summary>
			public WrappingPrinter(Texture[] font) : base(0) { _CharacterTextureMap = font; }
			public List<string> Wrap(string text, float width) { var lines = new List<string> { text }; WrapText(lines, width); return lines; }
		}

		[Fact]
		public void TextPrinterWrapsAWordWhoseLettersAreEachWiderThanTheBox()
		{
			HeadlessEngine.Start();
			var font = new Texture[char.MaxValue];
			// Only 'w' has a texture, and at 20 wide each letter alone is wider than the 10-wide
			// box.
			font['w'] = new Texture { Width = 20, Height = 20 };

			Assert.Equal(new[] { "w-", "w" }, new WrappingPrinter(font).Wrap("ww", 10));
		}
	}
}
