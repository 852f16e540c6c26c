/*
 * Tests town and world-map layouts built from XML strings. Dragging a DraggableArea must scroll
 * and clamp the anchors of TownMover and WorldMapMover, slot buildings must lock and show levels
 * from town progression, and a high-roller building must unlock on credit. LoadPack turns layout
 * XML into an asset pack through a temporary file. Drag and Tap drive input listeners frame by
 * frame, and Children reads a custom object's private children by reflection. The static
 * constructor registers the assemblies of the custom types before any layout is parsed. LoadTown
 * starts a headless engine once per process and loads the placeholder frames every sprite in these
 * layouts points at.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core;
using Core.Common.Controllers;
using Core.Common.Helper;
using Core.Common.Objects.Input;
using Core.Data.Server.HighRoller;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Interfaces.HighRoller;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Town;
using Core.Interfaces.Server.User;
using Core.Interfaces.Towns.Objects.Buildings;
using Core.Mediator;
using CopsWorldTour.Tests.Lobby;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;
using TownCore.Objects.Buildings;
using TownCore.Objects.Movement;
using TownCore.Scenes;
using WorldMap.Scenes;
using Xunit;

namespace CopsWorldTour.Tests.Towns
{
	public class TownsTests
	{
		static TownsTests()
		{
			// Without this, the Type names in the layouts (TownMover, WorldMapMover, DraggableArea
			// and the rest) could not be resolved when parsed.
			CustomObjectStorage.Register(new[] { typeof(TownMover).Assembly, typeof(WorldMapScene).Assembly, typeof(DraggableArea).Assembly });
		}

		/// <summary>
		/// A finger presses the draggable area, slides to another point in moves of 100 pixels a frame apart and lifts;
		/// the area eases the map after it until it settles. The check runs after every frame
		/// </summary>
		private static void Drag(string area, Vector2 from, Vector2 to, Action check)
		{
			// The listener is found by the ReferenceName given to the DraggableArea in the layout.
			var listener = InputManager.GetInputListenerByName(area);
			// One move per started 100 pixels: a drag from x 1900 to x 100 covers 1800 pixels,
			// which gives 18 moves.
			int moves = (int)Math.Ceiling((to - from).Length / 100);
			listener.OnMousePress(1, from, out _);
			// The extra 120 frames at 1/60 s give two seconds after the release for the eased
			// motion to settle.
			for (int i = 1; i <= moves + 120; i++)
			{
				// i / moves reaches 1 on the last move, so the final move lands exactly on the end
				// point.
				if (i <= moves) listener.OnMouseMove(1, Vector2.Lerp(from, to, i / (float)moves));
				// The release comes on the same frame as the final move, before that frame's
				// update.
				if (i == moves) listener.OnMouseRelease(1, to);
				((GameObject)listener).Update(TimeSpan.FromSeconds(1 / 60.0));
				// The check runs after each frame, so a limit broken only for a moment while the
				// map eases still fails the test.
				check();
			}
		}

		/// <summary>
		/// Loads the layout nodes (containers and scenes) as the game's asset packs bring them in
		/// </summary>
		private static void LoadPack(string name, string layout)
		{
			// Each child element becomes a Scene package when it is named Scene, and a Container
			// package otherwise.
			var pack = new AssetPack();
			foreach (var node in XElement.Parse(layout).Elements())
				pack.AddParsedPackage(node.Name == "Scene" ? Scene.XMLToParsedPackage(node) : Container.XMLToParsedPackage(node));
			// The pack is saved and read back as bytes so that it loads through LoadAssetPack the
			// way a shipped pack does; the temporary file is removed afterwards.
			string file = Path.GetTempFileName();
			pack.Save(file, false);
			AssetPack.LoadAssetPack(File.ReadAllBytes(file), name);
			File.Delete(file);
		}

		private static string DraggableArea(string name, string container) =>
			$"<CustomObject Type='DraggableArea' ReferenceName='{name}'><ContainerName>{container}</ContainerName><Z>0</Z><MinimumDragDistance>10</MinimumDragDistance><DragMultiplier>10</DragMultiplier></CustomObject>";

		[Fact]
		public void TownMoverKeepsTheStreetBetweenItsLimitAndTheStartWhileDragged()
		{
			// The TownMover holds the drag area and two AnchorScalars, one scaling the sky anchor
			// by 0.5 and one scaling the street anchor by 1, with the street limited at x -2400.
			var xml = XElement.Parse(
				"<Scene><Container ReferenceName='TownTouch'><Dimensions X='1920' Y='1080'/></Container>" +
				"<Anchor ReferenceName='TownSky'/><Anchor ReferenceName='TownStreet'/>" +
				"<CustomObject Type='TownMover' ReferenceName='TownMover'><XLimit>-2400</XLimit><TargetStartPosition X='960' Y='540'/>" +
				DraggableArea("TownDrag", "TownTouch") +
				"<CustomObject Type='AnchorScalar' ReferenceName='SkyScalar'><AnchorName>TownSky</AnchorName><Scale>0.5</Scale></CustomObject>" +
				"<CustomObject Type='AnchorScalar' ReferenceName='StreetScalar'><AnchorName>TownStreet</AnchorName><Scale>1</Scale></CustomObject>" +
				"</CustomObject></Scene>");
			// This scene is parsed straight from XML rather than through a pack; its single
			// TownMover is enabled so that it reacts to drags.
			new ParsedPackage("Scene") { Values = Scene.GetObjectsFromXML(xml) }.GetAllObjects().OfType<TownMover>().Single().SetEnabled(true);
			Anchor sky = Anchor.GetAnchorByName("TownSky"), street = Anchor.GetAnchorByName("TownStreet");

			void InsideLimits()
			{
				Assert.InRange(street.XOffset, -2400f, 0f);
				// The sky follows at half the street's offset, truncated to an int; a tolerance of
				// 1 allows for rounding.
				Assert.Equal((int)(street.XOffset * 0.5f), sky.XOffset, 1f);
			}

			// Two leftward drags of 1800 pixels would move the street past its limit, so it stops
			// at -2400 and the sky at -1200.
			for (int i = 0; i < 2; i++) Drag("TownDrag", new Vector2(1900, 500), new Vector2(100, 500), InsideLimits);
			Assert.Equal((-2400f, -1200f), (street.XOffset, sky.XOffset));

			// Dragging back twice returns both anchors to 0, the start.
			for (int i = 0; i < 2; i++) Drag("TownDrag", new Vector2(100, 500), new Vector2(1900, 500), InsideLimits);
			Assert.Equal((0f, 0f), (street.XOffset, sky.XOffset));
		}

		[Fact]
		public void WorldMapSceneReadsItsLayoutAndItsMoverWrapsTheMapAcrossTheScreenAndClampsItVertically()
		{
			// Three columns 1000 wide sit at x 0, 1000 and 2000 under WorldRoot, forming a map
			// 3000 wide and 2000 high.
			LoadPack("WorldMapTest",
				"<Layout><Container ReferenceName='ScreenContainer'><Dimensions X='1920' Y='1080'/></Container>" +
				"<Scene ReferenceName='WorldMapScene'><Anchor ReferenceName='WorldRoot'><ParentAnchor>ScreenContainerTL</ParentAnchor></Anchor>" +
				string.Concat(Enumerable.Range(0, 3).Select(i => $"<Anchor ReferenceName='WorldColumnAnchor-{i}'><ParentAnchor>WorldRoot</ParentAnchor><Offset X='{i * 1000}' Y='0'/></Anchor>")) +
				"<CustomObject Type='WorldMapMover' ReferenceName='WorldMapMover'><MapWidth>3000</MapWidth><MapHeight>2000</MapHeight>" +
				"<MaxColumnX>1920</MaxColumnX><MinColumnX>-1000</MinColumnX><MinYOffset>0</MinYOffset><TopBarOffset>0</TopBarOffset>" +
				DraggableArea("WorldMapDrag", "ScreenContainer") + "</CustomObject></Scene></Layout>");

			var scene = new WorldMapScene { CanMove = true };
			Anchor root = Anchor.GetAnchorByName("WorldRoot");

			void ScreenCovered()
			{
				float[] columns = Enumerable.Range(0, 3).Select(i => scene.GetObjectFromScene<Anchor>($"WorldColumnAnchor-{i}").X).ToArray();
				// The 1920-wide screen is covered when the leftmost column starts at or before 0
				// and the rightmost column's right edge (X + 1000) reaches 1920.
				Assert.True(columns.Min() <= 0 && columns.Max() + 1000 >= 1920, "the columns leave a gap: " + string.Join(", ", columns));
				// The 2000-high map on a 1080-high screen may move up by at most 920, so YOffset
				// must stay between -920 and 0.
				Assert.InRange(root.YOffset, 1080f - 2000f, 0f);
			}

			// Twelve drags of 1800 pixels each way move the map far beyond its 3000 width, so the
			// columns must wrap to keep the screen covered.
			for (int i = 0; i < 12; i++) Drag("WorldMapDrag", new Vector2(1900, 500), new Vector2(100, 500), ScreenCovered);
			for (int i = 0; i < 12; i++) Drag("WorldMapDrag", new Vector2(100, 500), new Vector2(1900, 500), ScreenCovered);

			// Two upward drags of 900 pixels each pin the map at its lowest allowed offset, -920.
			for (int i = 0; i < 2; i++) Drag("WorldMapDrag", new Vector2(900, 1000), new Vector2(900, 100), ScreenCovered);
			Assert.Equal(1080f - 2000f, root.YOffset);
			for (int i = 0; i < 2; i++) Drag("WorldMapDrag", new Vector2(900, 100), new Vector2(900, 1000), ScreenCovered);
			Assert.Equal(0f, root.YOffset);
		}

		/// <summary>
		/// Reads the private _GameObjects list of CustomObject; a rename of that field makes
		/// GetField return null and the call fail.
		/// </summary>
		private static List<GameObject> Children(CustomObject parent) =>
			(List<GameObject>)typeof(CustomObject).GetField("_GameObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(parent);

		private sealed class Listener : IBuildingListener
		{
			/// <summary>
			/// Keeps each selection in order, with the availability the building reported.
			/// </summary>
			public readonly List<(string, bool)> Selected = new List<(string, bool)>();
			public void OnBuildingSelected(string id, bool available) => Selected.Add((id, available));
		}

		/// <summary>
		/// The button is named id + "Button" for Tap to find. The doubled braces in this
		/// interpolated string leave a literal {0} in the level text, so the number can be
		/// formatted in later.
		/// </summary>
		private static string SlotBuilding(string id, string town = "T01", string parts = "") =>
			$"<CustomObject Type='GameBuilding' ReferenceName='{id}'><Id>{id}</Id><ParentAnchor>{town}Street</ParentAnchor><DoorPosition X='0' Y='0'/>{parts}" +
			$"<Sprite ReferenceName='{id}House'><Texture>Frame/0.png</Texture></Sprite><Button ReferenceName='{id}Button'><ButtonSprite Type='LIT'><SpriteName>Frame/0.png</SpriteName></ButtonSprite></Button>" +
			$"<CustomObject Type='BuildingLevelUnlock' ReferenceName='{id}Level'><ShimmerTexture>Frame/0.png</ShimmerTexture>" +
			$"<Sprite ReferenceName='{id}Level-Background'><Texture>Frame/0.png</Texture></Sprite><TextPrinter ReferenceName='{id}LevelText'><Text>Level {{0}}</Text></TextPrinter></CustomObject></CustomObject>";

		/// <summary>
		/// Every animation key names the same 16-frame Run sprite. The key elements come after the
		/// Character closes, so they land inside the enclosing robber or Bonzo object.
		/// </summary>
		private static string Character(string name, string keys) =>
			$"<CustomObject Type='Character' ReferenceName='{name}'><StartKey>{name}Run</StartKey><AnimSprite ReferenceName='{name}Run'><TexturePack PackName='Frame' NumFrames='16'/></AnimSprite></CustomObject>" +
			string.Concat(keys.Split(',').Select(k => $"<{k}Anim>{name}Run</{k}Anim>"));

		/// <summary>
		/// Static, so the engine starts once per test process; the assembly turns off parallel test
		/// runs, so no locking is used.
		/// </summary>
		private static bool _EngineStarted;

		/// <summary>
		/// Starts the engine headless, then loads a town's scene with its mover, robber, Bonzo and the given buildings, and builds it
		/// </summary>
		private static TownScene LoadTown(string id, string buildings)
		{
			if (!_EngineStarted)
			{
				_EngineStarted = true;
				HeadlessEngine.Start();
				// Frames 0 to 15 match the NumFrames of 16 in Character and the Frame/0.png used
				// by buildings.
				for (int i = 0; i < 16; i++) TextureManager.LoadTexture($"Frame/{i}.png", null, 64, 64);
			}
			// Each town's names are prefixed with its id, so towns loaded in the same process do
			// not share names.
			LoadPack(id + "Test",
				$"<Layout><Scene ReferenceName='{id}Scene'><Container ReferenceName='{id}Touch'><Dimensions X='1920' Y='1080'/></Container><Anchor ReferenceName='{id}Street'/>" +
				$"<CustomObject Type='TownMover' ReferenceName='{id}Mover'><XLimit>-2400</XLimit>" + DraggableArea(id + "Drag", id + "Touch") + "</CustomObject>" +
				$"<CustomObject Type='TownRobber' ReferenceName='{id}Robber'>" + Character("Robber" + id, "Idle,StartRun,Run,EndRun") + "</CustomObject>" +
				$"<CustomObject Type='TownBonzo' ReferenceName='{id}Bonzo'>" + Character("Bonzo" + id, "Idle,Bark,StartRun,Run,EndRun") + "</CustomObject>" +
				buildings + "</Scene></Layout>");
			return new TownScene(id);
		}

		/// <summary>
		/// Taps each building's button
		/// </summary>
		private static void Tap(params string[] ids)
		{
			foreach (var id in ids)
			{
				// The button is reached through InputManager under its ReferenceName from
				// SlotBuilding.
				var button = (Button)InputManager.GetInputListenerByName(id + "Button");
				button.Update(TimeSpan.FromSeconds(1));
				// A press and a release at the hit box centre make one tap.
				button.OnMousePress(1, button.HitBox.Center(), out _);
				button.OnMouseRelease(1, button.HitBox.Center());
			}
		}

		[Fact]
		public void TownSlotBuildingsLockAndShowTheirLevelFromTheServersTownProgression()
		{
			var town = LoadTown("T01", SlotBuilding("G01") + SlotBuilding("G02"));
			var listener = new Listener();
			foreach (var building in town.GetObjectsFromScene<SlotBuilding>()) building.RegisterListener(listener);

			var slots = new List<SlotStaticData> { new SlotStaticData("G01", "Cash Cops", "n1"), new SlotStaticData("G02", "Bank Job", "n2") };
			var townData = new TownData("T01", new TownStaticData("T01", "London", slots, new List<string>(), new List<string>(), new List<long>(), new List<long> { 0, 3 }, new List<long> { 1, 2 }, "Normal"),
				new TownProgressionData("T01", new List<bool> { true, false }, new List<long>(), new List<long>(), true));
			var progression = new UserProgressionData("T01", 5, 100, 40, 0, false, new[] { "T00", "T01" }, 0, 0, 0);
			town.SetTownData(townData, progression, 10);
			town.SetEnabled(true);

			Tap("G01", "G02");
			Assert.Equal(new List<(string, bool)> { ("G01", true), ("G02", false) }, listener.Selected);

			//The locked slot shows its level lock: its unlock level plus the levels of the towns before this one
			BuildingLevelUnlock LevelLock(string id) => Children(town.GetObjectFromScene<SlotBuilding>(id)).OfType<BuildingLevelUnlock>().Single();
			Assert.False(LevelLock("G01").Visible);
			Assert.True(LevelLock("G02").Visible);
			// The 13 is G02's entry of 3 in the {0, 3} list plus 10 levels per town for T00, the
			// one town listed before T01.
			Assert.Equal("Level 13", Children(LevelLock("G02")).OfType<TextPrinter>().Single().Text);
		}

		/// <summary>
		/// The only test that sets GlobalCore's mediator (it takes one a process): the building's credit lock asks it for the server and the high-roller service
		/// </summary>
		[Fact]
		public void HighRollerSlotBuildingUnlocksWhenTheCreditReachesTheSlotsMinimumStake()
		{
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			//The server: a high-roller town T05 whose slot G09 takes a stake of 500 at least, a level-5 player with 400 credit;
			//it tells its listeners of new credit the way the server's user service does, through a Notifier
			var world = new SlotFake.World();
			// The Notifier collects every listener the scene registers through INotifier, so the
			// test can push credit updates to them later.
			var listeners = new Notifier<object>();
			var credit = new UserCreditData(400, 0, 0);
			var progression = new UserProgressionData("T05", 5, 100, 40, 0, false, new[] { "T05" }, 0, 0, 0);
			var townStatic = new TownStaticData("T05", "Vegas", new List<SlotStaticData> { new SlotStaticData("G09", "Gold Rush", "n9") }, new List<string>(), new List<string>(), new List<long>(), new List<long> { 0 }, new List<long> { 5 }, "HighRoller");
			var townData = new TownData("T05", townStatic, new TownProgressionData("T05", new List<bool> { false }, new List<long>(), new List<long>(), true));
			// Each fake answer is keyed by interface and method name, calls its callback at once
			// and returns null, so every request completes synchronously.
			world.Answers["INotifier`1.RegisterListener"] = a => { listeners.Register(a[0]); return null; };
			world.Answers["IServerTown.GetAllTownsData"] = a => { ((Action<List<TownStaticData>>)a[0])(new List<TownStaticData> { townStatic }); return null; };
			world.Answers["IServerTown.GetFullTownData"] = a => { listeners.Invoke<IServerTownFullListener>(l => l.OnTownFullDataUpdated(townData)); return null; };
			// T05's stakes start at 500, the minimum the credit must reach for G09 to unlock.
			world.Answers["IServerTown.GetTownStakeData"] = a => { ((Action<string, List<StakeData>>)a[1])("T05", new List<StakeData> { new StakeData(500, 5000, 1000) }); return null; };
			world.Answers["IServerSlot.GetUserDefaultStakes"] = a => { ((Action<StakeData>)a[0])(new StakeData(10, 1000, 100)); return null; };
			world.Answers["IServerUser.GetUserProgression"] = a => { ((Action<UserProgressionData>)a[0])(progression); return null; };
			world.Answers["IServerUser.GetHighRollerThreshold"] = a => { ((Action<HighRollerThresholdData>)a[0])(new HighRollerThresholdData(300, 5)); return null; };
			world.Answers["IServerUser.GetUserCredit"] = a => { ((Action<UserCreditData>)a[0])(credit); return null; };

			//The mappings as Game makes them, the server as the startup gives it, and the high-roller service started as StartupToTownTransition does
			var mappings = new ObjectMappings();
			mappings.Register<IHighRollerService, CoreHighRollerService>(true, null);
			GlobalCore.SetMappings<Mediator>(mappings);
			((Mediator)GlobalCore.Mediator).Services[typeof(IServer)] = new Lazy<object>(() => world.Get<IServer>());
			bool initialised = false;
			GlobalCore.Mediator.GetService<IHighRollerService>().Initialise(GlobalCore.Mediator.GetService<IServer>(), () => initialised = true);
			// Initialise completes within the call only because every fake answer runs its
			// callback synchronously.
			Assert.True(initialised);

			// G09 carries a BuildingCreditLockController for its own slot, which decides
			// availability from the credit.
			var town = LoadTown("T05", SlotBuilding("G09", "T05", "<CustomObject Type='BuildingCreditLockController' ReferenceName='G09Credit'><SlotId>G09</SlotId></CustomObject>"));
			var listener = new Listener();
			town.GetObjectFromScene<SlotBuilding>("G09").RegisterListener(listener);
			town.SetTownData(townData, progression, 10);
			town.SetEnabled(true);

			// Each tap uses the credit set in the previous pass: 400, then 499, then 500 for the
			// tap after the loop. Only the last reaches the 500 minimum, which is why the results
			// read false, false, true.
			foreach (long coins in new long[] { 499, 500 })
			{
				Tap("G09");
				credit = new UserCreditData(coins, 0, 0);
				// The credit lock receives the new value through the listener it registered with
				// the Notifier.
				listeners.Invoke<IServerUserCreditListener>(l => l.OnDataUpdated(credit));
			}
			Tap("G09");
			Assert.Equal(new List<(string, bool)> { ("G09", false), ("G09", false), ("G09", true) }, listener.Selected);
		}
	}
}
