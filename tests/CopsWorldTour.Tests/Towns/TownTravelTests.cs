using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Core.Data.Server.HighRoller;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces.Server;
using CopsWorldTour.Tests.Server;
using MidavikServer;
using QuateTro.Apis.Midavik.v1.Data;
using Server;
using Xunit;

namespace CopsWorldTour.Tests.Towns
{
	public class TownTravelTests
	{
		/// <summary>
		/// The town-to-town route's server half, as GSTownMain takes it to the high roller town: the client's
		/// users.confirmhighroller (ServerUser) and users.requesttowntravel (ServerTown) answered by the server stand-in's rules
		/// </summary>
		[Fact]
		public void APlayerPastTheHighRollerThresholdIsConfirmedAndTravelsToTheHighRollerTownAPoorerOneStays()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "MidavikData.json");
			var poor = InProcessServer.Connect(new MidavikApi(GameData.Load(file)));
			// A second load, changed before the rich server is built, so the poor server keeps the
			// new player as the data file has it.
			var data = GameData.Load(file);
			// The rich player sits exactly on both threshold values, so the boundary itself has to
			// qualify.
			data.NewPlayer.C1 = data.HighRollerThreshold["ThresholdValue"];
			data.NewPlayer.Level = data.HighRollerThreshold["FirstHighRollerLevel"];
			var rich = InProcessServer.Connect(new MidavikApi(data));

			// Passing the threshold is not enough: travel stays refused until ConfirmHighRoller
			// has run.
			Assert.False(InProcessServer.Answer<TownTravelResponseData>(a => rich.Town.RequestTownTravel(a, "T05")).Success);
			Assert.True(InProcessServer.Answer<ConfirmHighRollerData>(a => rich.User.ConfirmHighRoller(a)).HighRoller);
			var travel = InProcessServer.Answer<TownTravelResponseData>(a => rich.Town.RequestTownTravel(a, "T05"));
			Assert.True(travel.Success);
			Assert.Equal("T05", travel.TownProgressionData.ID);

			Assert.False(InProcessServer.Answer<ConfirmHighRollerData>(a => poor.User.ConfirmHighRoller(a)).HighRoller);
			Assert.False(InProcessServer.Answer<TownTravelResponseData>(a => poor.Town.RequestTownTravel(a, "T05")).Success);
		}

		/// <summary>
		/// Two towns' data asked for at once (ServerTown, as the full data the start and the high roller service ask for):
		/// each caller gets its own town's, the second once the first's request is answered
		/// </summary>
		[Fact]
		public void TwoTownsDataAskedForAtOnceEachGetTheirOwnTown()
		{
			var server = InProcessServer.Connect(new MidavikApi(GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json"))));
			var first = new TaskCompletionSource<TownStaticData>();

			// T01's answer is left pending. T02's answer must come back on its own callback, not
			// on T01's.
			server.Town.GetTownData("T01", first.SetResult, false);
			Assert.Equal("T02", InProcessServer.Answer<TownStaticData>(a => server.Town.GetTownData("T02", a, false)).ID);
			Assert.Equal("T01", first.Task.Result.ID);
		}
	}
}
