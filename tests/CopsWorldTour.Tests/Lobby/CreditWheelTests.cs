/*
 * Tests for the credit wheel. The first test checks how the model picks a target segment in each
 * ring from a won multiplier and works out the total. The second builds the wheel's inner ring
 * from the loaded layout package, reaches its private animation states through RingAnimator, and
 * steps them at 60 frames a second through the landing. It records how far the ring turns each
 * frame and where the won segment ends up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Data.Server.FreeCredit;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Listeners;
using CreditWheel.Data;
using CreditWheel.Objects;
using CreditWheel.Objects.Animators;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Sbatman.Serialize;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	public class CreditWheelTests
	{
		[Fact]
		public void TheWheelAdvancesPastARingWithoutTheWonMultiplierAndLandsOnItInTheNext()
		{
			var model = new CreditWheelModel();
			// Ring 0 holds multipliers 2 and 3 around an arrow at index 1. Ring 1 holds 5 and 10.
			// The base amount is 1500.
			model.SetData(new List<List<WheelSegmentData>>
			{
				new List<WheelSegmentData> { new WheelSegmentData(WheelSegmentType.MULTIPLIER, 2), new WheelSegmentData(WheelSegmentType.ARROW, -1), new WheelSegmentData(WheelSegmentType.MULTIPLIER, 3) },
				new List<WheelSegmentData> { new WheelSegmentData(WheelSegmentType.MULTIPLIER, 5), new WheelSegmentData(WheelSegmentType.MULTIPLIER, 10) }
			}, 1500);

			model.SetWinnings(10);
			// Ring 0 has no 10, so its target is the arrow at index 1, which passes play on. In
			// ring 1 the target is index 1, the 10. The total is 1500 × 10 = 15000.
			model.CalculateTargetSegments();

			Assert.Equal(new[] { 1, 1 }, model.TargetSegments);
			Assert.Equal(10, model.SegmentData[1][model.TargetSegments[1]].Amount);
			Assert.Equal(10, model.TargetMultiplier);
			Assert.Equal(15000, model.TotalWon);
		}

		/// <summary>
		/// Stores the last top segment index the ring reports to its listeners.
		/// </summary>
		private sealed class TopSegment : IRingListener
		{
			public int Index = -1;
			public void OnRingLanded() { }
			public void OnTopSegmentUpdated(int segmentIndex) => Index = segmentIndex;
			public void OnRingAnimationComplete() { }
		}

		/// <summary>
		/// The wheel's inner ring from the built layout, which spins the other way (SpinDirection -1), spun to its second
		/// segment frame by frame: its rotation runs on through the landing without a jump, and the won segment ends at the top
		/// </summary>
		[Fact]
		public void TheRingThatSpinsBackwardsTurnsOnWithoutAJumpAndStopsWithTheWonSegmentAtTheTop()
		{
			HeadlessEngine.Start();
			HeadlessEngine.LoadPacks("Graphics/Wheel", "XML/XWheel");
			CustomObjectStorage.Register(new[] { typeof(CreditRing).Assembly, typeof(global::Core.Data.Constants).Assembly });
			// The ring positions itself from this anchor. It is created only if an earlier test
			// has not already made it.
			if (Anchor.GetAnchorByName("CreditWheelAnchor", false) == null) new Anchor("CreditWheelAnchor", 1760, 920);
			// Lists a package's CustomObject children, turning each stored Packet into a
			// ParsedPackage.
			IEnumerable<ParsedPackage> Children(ParsedPackage package) =>
				package.Values.Where(v => v.Item1 == "CustomObject").Select(v => ((Packet)v.Item2).ToParsedPackage());
			ParsedPackage wheel = Children(LayoutIo.GetLoadedPackage("CreditWheelScene")).Single(p => p.GetValue<string>("ObjectType") == "CreditWheel");
			// The ring is the wheel child that has "CreditWheelRing2" among its values.
			var ring = new CreditRing(Children(wheel).Single(p => p.Values.Any(v => Equals(v.Item2, "CreditWheelRing2"))));
			// The animator's private state array. Below, index 2 is the state run through the
			// landing and index 3 is the state that follows it.
			var states = ((IRingAnimationState[])typeof(RingAnimator).GetField("_States", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(ring.Get<RingAnimator>())).Cast<GameObject>().ToArray();
			var top = new TopSegment();
			ring.RegisterListener(top);
			ring.SetData(new long[] { 5, 10, 15, 20, 25 }.Select(a => new WheelSegmentData(WheelSegmentType.MULTIPLIER, a)).ToList());

			ring.StartSpin();
			ring.SetTarget(1);
			float largestStep = 0;
			// Updates whichever state is active until state 2 or state 3 takes over, capped at
			// 1200 frames (20 seconds at 60 fps).
			for (int frame = 0; frame < 1200 && !states[2].CanUpdate() && !states[3].CanUpdate(); frame++)
				states.First(s => s.CanUpdate()).Update(TimeSpan.FromSeconds(1 / 60.0));
			// Runs only the landing state, tracking the largest rotation change in any single
			// frame.
			for (int frame = 0; frame < 1200 && states[2].CanUpdate(); frame++)
			{
				float before = ring.Rotation;
				states[2].Update(TimeSpan.FromSeconds(1 / 60.0));
				largestStep = Math.Max(largestStep, Math.Abs(ring.Rotation - before));
			}

			Assert.True(states[3].CanUpdate());
			// No landing frame turns the ring more than 0.5, so no step amounts to a jump.
			Assert.InRange(largestStep, 0f, 0.5f);
			Assert.Equal(1, top.Index);
			// Cosine 1 to three decimal places means the target segment's rotation is a whole
			// number of turns, which puts it at the top.
			Assert.Equal(0f, (float)Math.Cos(ring.TargetSegment.Rotation) - 1f, 3);
		}
	}
}
