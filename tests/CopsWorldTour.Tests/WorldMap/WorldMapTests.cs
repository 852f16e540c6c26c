using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Core;
using Core.Data.Server.Responses;
using Core.Data.Server.User;
using Core.Interfaces.Core.Data;
using Core.Interfaces.IO;
using Core.Interfaces.Server;
using Core.Mediator;
using Google.Apis.Http;
using Google.Apis.Services;
using MidavikServer;
using Server;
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
			data.NewPlayer.Level = 1 + data.LevelsPerCity;
			CoreServer server = Connect(new MidavikApi(data));
			Assert.Equal(1, Ask<UserCreditData>(a => server.User.GetUserCredit(a)).TownUnlocks);

			// the world map's GSRequestTownTravel asks the client's town service, which asks users.requesttowntravel
			TownTravelResponseData toDublin = Ask<TownTravelResponseData>(a => server.Town.RequestTownTravel(a, "T02"));
			TownTravelResponseData toVienna = Ask<TownTravelResponseData>(a => server.Town.RequestTownTravel(a, "T03"));

			Assert.True(toDublin.Success);
			Assert.Equal(("T02", true), (toDublin.TownProgressionData.ID, toDublin.TownProgressionData.Unlocked));
			Assert.False(toVienna.Success);
			Assert.Equal(0, Ask<UserCreditData>(a => server.User.GetUserCredit(a)).TownUnlocks);
			Assert.Equal(new[] { "T01", "T02" }, Ask<UserProgressionData>(a => server.User.GetUserProgression(a)).UnlockedTowns);
		}

		private static T Ask<T>(Action<Action<T>> call)
		{
			T answer = default;
			var answered = new ManualResetEventSlim();
			call(a => { answer = a; answered.Set(); });
			Assert.True(answered.Wait(TimeSpan.FromSeconds(20)));
			return answer;
		}

		/// <summary>A headless CoreServer whose generated client's requests the server stand-in's API answers</summary>
		private static CoreServer Connect(MidavikApi api)
		{
			Kraken.Core.SystemTypes.IOInstance ??= new MemoryIo();
			Kraken.Core.GameLogic.DataManager.StaticInit();
			var mappings = new ObjectMappings();
			mappings.Register<IVersionHandler, ServerTests.AppVersion>(true);
			mappings.Register<IClientGuidStorage, ServerTests.GuidStorage>(true);
			mappings.Register<IServer, CoreServer>(true);
			var mediator = new Mediator(mappings);
			var server = (CoreServer)mediator.GetService<IServer>();
			server.Initialise(mediator, "", "", headless: true);
			var client = new GTSocial(new BaseClientService.Initializer { HttpClientFactory = new ApiFactory(api) });
			typeof(CoreServer).GetProperty(nameof(CoreServer.ServerService)).SetValue(server, client);
			return server;
		}

		private sealed class ApiFactory : HttpClientFactory
		{
			private readonly MidavikApi _Api;
			public ApiFactory(MidavikApi api) { _Api = api; }
			protected override HttpMessageHandler CreateHandler(CreateHttpClientArgs args) => new ApiHandler(_Api);
		}

		private sealed class ApiHandler : HttpMessageHandler
		{
			private readonly MidavikApi _Api;
			public ApiHandler(MidavikApi api) { _Api = api; }

			protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
			{
				string path = request.RequestUri.AbsolutePath;
				string answer = _Api.Call(request.Method.Method, path.Substring(path.IndexOf("/v1/", StringComparison.Ordinal) + 4),
					HttpUtility.ParseQueryString(request.RequestUri.Query)).ToString();
				return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer, Encoding.UTF8, "application/json") });
			}
		}
	}
}
