/*
 * Tests the pub heist. One test parses the model's data and checks the shelves, the wanted bottle
 * and the pay for each round. The other wires a heist UI through the mediator, hands the scenario
 * a scene and server data, and drives the collect-bottle state through presses and an events
 * update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Core.Common.Helper;
using Core.Data.Server.Responses;
using Core.Interfaces.Heist.UI;
using Core.Mediator;
using HeistCore.UI;
using HF06;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Interfaces.Shelf;
using HF06.Stage1.States;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Layout;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF06Tests
	{
		[Fact]
		public void PubShelvesTheBottlesToFindAndPaysEachCollectedBottle()
		{
			var model = new HF06Model();
			// The total win is 800 over 4 rounds, so each bottle pays 200. The two-star line is
			// 0.6 × 800 = 480, so wins of 200, 400, 600 and 800 give 1, 1, 2 and 3 stars.
			model.ParseData("<Heist><Time>30</Time><Steps>4</Steps><Bottles>3</Bottles><ShelfCount>2</ShelfCount><ShelfPositions>8</ShelfPositions><CoveringBottles>1</CoveringBottles><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 800);

			Assert.Equal(30, model.PubTotalSeconds);
			Assert.Equal(4, model.Rounds);
			Assert.Equal(2, model.Shelves.Length);
			Assert.Equal(4, model.Shelves.Sum(s => s.Length));
			// The ids range from 0 to 2, one for each of the three bottle kinds.
			Assert.All(model.Shelves.SelectMany(s => s), id => Assert.InRange(id, 0, 2));
			Assert.Equal(3, model.FrontOnShelf.Sum());

			for (int i = 0; i < 4; i++)
			{
				// BottleID is the bottle wanted now. Each round checks that it is on a shelf and
				// available before collecting it.
				Assert.Contains(model.BottleID, model.Shelves.SelectMany(s => s));
				Assert.True(model.IsBottleAvailable(model.BottleID));
				Assert.Equal(200, model.BottleCollected());
				Assert.Equal(new long[] { 1, 1, 2, 3 }[i], model.GetStarsWon());
			}
			Assert.Equal(800, model.CurrentWin);
		}

		/// <summary>
		/// The pub's scene and UI from the built packs with one bottle to find: it is pressed on its shelf and dropped in the
		/// crate (as the bottle tells its listener when the finger lifts there), and in the half second before the state
		/// ends another bottle is pressed
		/// </summary>
		[Fact]
		public void APressInTheHalfSecondAfterTheLastBottleLeavesThePubToItsEnd()
		{
			HeadlessEngine.Start();
			Container screen = Container.GetContainerByName("ScreenContainer") == null ? new Container("ScreenContainer", 0, 0, 1920, 1080) : null;
			// Layout orders load before the packs whose layouts use them.
			HeadlessEngine.LoadLayoutOrders();
			HeadlessEngine.LoadPacks("Graphics/Fonts", "Graphics/HeistWide", "Graphics/HFUICore", "Graphics/HF06", "XML/XHF06UI", "XML/XHF06");
			CustomObjectStorage.Register(new[] { typeof(HF06Scenario).Assembly, typeof(HFUICore).Assembly, typeof(global::Core.Data.Constants).Assembly });
			// Input events must exist because the shelves listen for presses.
			HeadlessEngine.DefineInputEvents();

			var mappings = new ObjectMappings();
			// The UI is registered as a mediator service, and the scenario gets the same mediator.
			mappings.Register<IHeistUI, HFUICore>(true);
			var mediator = new Mediator(mappings);
			var ui = mediator.GetService<IHeistUI>();
			ui.Create("HF06UI");
			var scenario = new HF06Scenario();
			scenario.SetMediator(mediator);
			var scene = new HF06Scene();
			// The scene is set on the scenario under the key HF06Scene through reflection.
			typeof(HF06Scenario).GetProperty("ActiveScenes").SetValue(scenario, new Dictionary<string, Scene> { { "HF06Scene", scene } });
			// With a win of 1000 and one step, finding a single bottle ends the pub.
			scenario.ServerReceived(new HeistPlayData(1000, "<Heist><Time>60</Time><Steps>1</Steps><Bottles>8</Bottles><ShelfCount>3</ShelfCount><ShelfPositions>8</ShelfPositions><CoveringBottles>1</CoveringBottles><TwoStarThreshold>0.6</TwoStarThreshold></Heist>"));
			var state = new HSCollectBottle();
			state.SetScenario(scenario);
			state.SetHeistUI(ui);
			GameStateService.StartState(state);
			// The state service's non-public Update is run once, as a frame would, before any
			// press.
			typeof(GameStateService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

			var shelves = scene.GetAll<IShelf>();
			var wanted = shelves.SelectMany(s => s.Bottles).First(b => b.ID == scenario.Model.BottleID);
			shelves.First(s => s.Bottles.Contains(wanted)).OnMousePress(1, wanted.HitBox.Center(), out _);
			// The bottle is moved onto the crate's centre before the drop is reported.
			wanted.Position = scene.Get<ICrate>().HitBox.Center();
			state.BottleDropped(wanted);
			IShelf other = shelves.First(s => s.Bottles.Any());
			other.OnMousePress(1, other.Bottles.First().HitBox.Center(), out _);
			// Advancing events by 2 s goes past the half second, so the state's timed end runs.
			typeof(EventsService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { TimeSpan.FromSeconds(2), false });
			screen?.Dispose();

			// The full win and a completed state show that the extra press did not hold the pub
			// open.
			Assert.Equal(1000, scenario.Model.CurrentWin);
			Assert.True(state.IsComplete());
		}
	}
}
