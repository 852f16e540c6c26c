/*
 * Tests for the HF11 heist. The first test feeds server XML to HF11Model and checks the stage
 * timers, the gear taps handed out gear by gear, and the stars earned from the share of the win.
 * The second starts the headless engine on the built packs, wires stage 1's scene into a scenario
 * by reflection, and runs the intro state until the shutter's tweener has finished.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Core.Common.Helper;
using HF11;
using HF11.Scenes;
using HF11.Stage1.Objects;
using HF11.Stage1.States;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Layout;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HF11Tests
	{
		[Fact]
		public void F1PitStopTimesAndGearTapsComeFromTheServerAndTheMeterCashIsTheWin()
		{
			var model = new HF11Model();
			// The second argument is what the final win is measured against: a win of 700 gives
			// PercentageWon 700 / 1000 = 0.7.
			model.ParseData("<Heist><Stage1Timer>35</Stage1Timer><Stage1ExtraTimer>20</Stage1ExtraTimer><AcceleratorTaps>12,18,24,36</AcceleratorTaps><TwoStarThreshold>0.6</TwoStarThreshold></Heist>", 1000);

			Assert.Equal(35f, model.Stage1Duration);
			Assert.Equal(20f, model.Stage1CashReductionDuration);
			// Each gear hands out its own tap count in the listed order, and GearChangeCompleted
			// moves on to the next one. After the fourth gear, Stage2FinalGear turns true.
			foreach (var taps in new[] { 12, 18, 24, 36 })
			{
				Assert.False(model.Stage2FinalGear());
				Assert.Equal(taps, model.Stage2GearBoxTaps());
				model.GearChangeCompleted();
			}
			Assert.True(model.Stage2FinalGear());

			model.SetFinalWin(700);
			Assert.Equal(0.7, model.PercentageWon);
			// 0.7 is past the 0.6 TwoStarThreshold, so it earns two stars. A full 1000 (1.0) earns
			// three.
			Assert.Equal(2, model.GetStarsWon());
			model.SetFinalWin(1000);
			Assert.Equal(3, model.GetStarsWon());
		}

		/// <summary>
		/// Stage 1's scene from the built packs: the stage's intro state opens the shutter, and when the shutter's move is over
		/// the state ends
		/// </summary>
		[Fact]
		public void TheStageIntroStateEndsOnceTheShutterIsOpen()
		{
			HeadlessEngine.Start();
			// The container is created only when none exists, so the test disposes only a
			// container it made itself. Otherwise screen stays null and the Dispose call below is
			// skipped.
			Container screen = Container.GetContainerByName("ScreenContainer") == null ? new Container("ScreenContainer", 0, 0, 1920, 1080) : null;
			HeadlessEngine.LoadLayoutOrders();
			HeadlessEngine.LoadPacks("Graphics/Fonts", "Graphics/HeistWide", "Graphics/HF11", "Audio/AHF11", "XML/XHF11");
			CustomObjectStorage.Register(new[] { typeof(HF11Scenario).Assembly, typeof(global::Core.Data.Constants).Assembly });

			var scenario = new HF11Scenario();
			var scene = new HF11Scene1();
			// ActiveScenes is set by reflection so the intro state finds this scene under its name
			// without loading a scenario.
			typeof(HF11Scenario).GetProperty("ActiveScenes").SetValue(scenario, new Dictionary<string, Scene> { { "HF11Scene1", scene } });
			var state = new HS11IntroState();
			state.SetScenario(scenario);
			GameStateService.StartState(state);
			// Update is private and static. One call lets the started state run its first update,
			// which sets the shutter moving.
			typeof(GameStateService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			var shutterMove = (Tweener)typeof(HF11Shutter).GetField("_Tweener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.Get<HF11Shutter>());
			// Advances the shutter's private tweener by a whole second so its move has ended
			// before completion is checked.
			shutterMove.Update(TimeSpan.FromSeconds(1));
			screen?.Dispose();

			Assert.True(state.IsComplete());
		}
	}
}
