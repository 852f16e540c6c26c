using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Core;
using Core.Data.Server.HighRoller;
using Core.Data.Server.Responses;
using Core.Interfaces.Core.Data;
using Core.Interfaces.IO;
using Core.Interfaces.Server;
using Core.Mediator;
using CopsWorldTour.Tests.Server;
using Google.Apis.Http;
using Google.Apis.Services;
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
			var poor = Connect(new MidavikApi(GameData.Load(file)));
			var data = GameData.Load(file);
			data.NewPlayer.C1 = data.HighRollerThreshold["ThresholdValue"];
			data.NewPlayer.Level = data.HighRollerThreshold["FirstHighRollerLevel"];
			var rich = Connect(new MidavikApi(data));

			Assert.False(Answer<TownTravelResponseData>(a => rich.Town.RequestTownTravel(a, "T05")).Success);
			Assert.True(Answer<ConfirmHighRollerData>(a => rich.User.ConfirmHighRoller(a)).HighRoller);
			var travel = Answer<TownTravelResponseData>(a => rich.Town.RequestTownTravel(a, "T05"));
			Assert.True(travel.Success);
			Assert.Equal("T05", travel.TownProgressionData.ID);

			Assert.False(Answer<ConfirmHighRollerData>(a => poor.User.ConfirmHighRoller(a)).HighRoller);
			Assert.False(Answer<TownTravelResponseData>(a => poor.Town.RequestTownTravel(a, "T05")).Success);
		}

		private static T Answer<T>(Action<Action<T>> call)
		{
			T answer = default;
			var answered = new ManualResetEventSlim();
			call(a => { answer = a; answered.Set(); });
			Assert.True(answered.Wait(TimeSpan.FromSeconds(10)));
			return answer;
		}

		/// <summary>
		/// A headless CoreServer made through the mediator, whose generated client's requests the stand-in's API answers
		/// </summary>
		private static IServer Connect(MidavikApi api)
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
			typeof(CoreServer).GetProperty(nameof(CoreServer.ServerService)).SetValue(server,
				new GTSocial(new BaseClientService.Initializer { HttpClientFactory = new ApiFactory(api) }));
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
				var answer = _Api.Call(request.Method.Method, path.Substring(path.IndexOf(GameServer.ApiPath) + GameServer.ApiPath.Length), HttpUtility.ParseQueryString(request.RequestUri.Query));
				return Task.FromResult(new HttpResponseMessage(answer == null ? HttpStatusCode.NotFound : HttpStatusCode.OK) { Content = new StringContent(answer?.ToString() ?? "") });
			}
		}
	}
}
