/*
 * Checks, against an in-process server loaded with the shipped game data, that travelling to a
 * locked town spends the player's single town unlock and that a second locked town is then
 * refused, reading credit and progression back from the same server afterwards.
 */
using System;
using System.IO;
using System.Threading;
using Core.Data.Server.Responses;
using Core.Data.Server.User;
using Core.Interfaces.Server;
using MidavikServer;
using Server;
using CopsWorldTour.Tests.Server;
using Xunit;
using ServerTests = CopsWorldTour.Tests.Server.ServerTests;

namespace CopsWorldTour.Tests.WorldMap
{
	public class WorldMapTests
	{
		[Fact]
		public void TravelToALockedTownSpendsTheTownUnlockALevelGaveAndIsRefusedWhenNoneIsLeft()
		{
			// A player whose level has passed LevelsPerCity once: one town unlock, shown as the credit's town unlocks
			GameData data = GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json"));
			// This is set before the data reaches MidavikApi, so the new player the server creates
			// starts at this level.
			data.NewPlayer.Level = 1 + data.LevelsPerCity;
			CoreServer server = InProcessServer.Connect(new MidavikApi(data));
			Assert.Equal(1, InProcessServer.Answer<UserCreditData>(a => server.User.GetUserCredit(a)).TownUnlocks);

			// the world map's GSRequestTownTravel asks the client's town service, which asks users.requesttowntravel
			TownTravelResponseData toDublin = InProcessServer.Answer<TownTravelResponseData>(a => server.Town.RequestTownTravel(a, "T02"));
			// This is sent after the first request, so it finds the only unlock already spent.
			TownTravelResponseData toVienna = InProcessServer.Answer<TownTravelResponseData>(a => server.Town.RequestTownTravel(a, "T03"));

			Assert.True(toDublin.Success);
			Assert.Equal(("T02", true), (toDublin.TownProgressionData.ID, toDublin.TownProgressionData.Unlocked));
			Assert.False(toVienna.Success);
			Assert.Equal(0, InProcessServer.Answer<UserCreditData>(a => server.User.GetUserCredit(a)).TownUnlocks);
			// The refused request to T03 unlocked nothing, so T02 is the only town added.
			Assert.Equal(new[] { "T01", "T02" }, InProcessServer.Answer<UserProgressionData>(a => server.User.GetUserProgression(a)).UnlockedTowns);
		}
	}
}
