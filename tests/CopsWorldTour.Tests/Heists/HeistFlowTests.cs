using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Core;
using Core.Data.Server.Responses;
using Core.Interfaces.Core.Data;
using Core.Interfaces.IO;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Heist;
using Core.Mediator;
using CopsWorldTour.Tests.Server;
using Google.Apis.Http;
using Google.Apis.Services;
using HF01;
using MidavikServer;
using Server;
using Xunit;

namespace CopsWorldTour.Tests.Heists
{
	public class HeistFlowTests
	{
		[Fact]
		public void AConfirmedHeistSpendsItsKeysPlaysTheServersModelAndClaimsItsWinOnceCappedByTheMaxWin()
		{
			IServerHeist heist = NewServer(new MidavikApi(GameData.Load(Path.Combine(AppContext.BaseDirectory, "MidavikData.json")))).Heist;

			PlayHeistResponse played = Wait<PlayHeistResponse>(done => heist.PlayHeist("HF01", done));
			var model = new HF01Model();
			model.ParseData(played.PlayData.ModelData, played.PlayData.MaxWin);
			model.SequenceStarted();
			model.SequenceComplete(true);
			HeistCompleteResponse claimed = Wait<HeistCompleteResponse>(done => heist.PostHeistComplete(model.CurrentWin, played.SkillWinVoucherID, done));
			HeistCompleteResponse again = Wait<HeistCompleteResponse>(done => heist.PostHeistComplete(model.CurrentWin, played.SkillWinVoucherID, done));
			HeistCompleteResponse greedy = Wait<HeistCompleteResponse>(done => heist.PostHeistComplete(1000000, Wait<PlayHeistResponse>(d => heist.PlayHeist("HF01", d)).SkillWinVoucherID, done));

			Assert.True(played.Success);
			Assert.Equal((100000L, 9L), (played.CreditData.Coins, played.CreditData.Keys));
			Assert.Equal((3, 10000L), (model.MaxAttempts, model.CurrentWin));
			Assert.Equal((true, 110000L), (claimed.Success, claimed.CreditData.Coins));
			Assert.Equal((false, 110000L), (again.Success, again.CreditData.Coins));
			Assert.Equal((140000L, 8L), (greedy.CreditData.Coins, greedy.CreditData.Keys));
			for (int i = 0; i < 2; i++) Assert.True(Wait<PlayHeistResponse>(done => heist.PlayHeist("HF03", done)).Success);
			Assert.False(Wait<PlayHeistResponse>(done => heist.PlayHeist("HF03", done)).Success);
		}

		private static T Wait<T>(Action<Action<T>> call)
		{
			var answered = new TaskCompletionSource<T>();
			call(answered.SetResult);
			Assert.True(answered.Task.Wait(TimeSpan.FromSeconds(20)));
			return answered.Task.Result;
		}

		/// <summary>The client's server, its Midavik calls answered by the server stand-in's API in process</summary>
		private static CoreServer NewServer(MidavikApi api)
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
			typeof(CoreServer).GetProperty(nameof(CoreServer.ServerService))
				.SetValue(server, new GTSocial(new BaseClientService.Initializer { HttpClientFactory = new ApiFactory(api) }));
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
				NameValueCollection query = HttpUtility.ParseQueryString(request.RequestUri.Query);
				string answer = _Api.Call(request.Method.Method, request.RequestUri.Segments[^1], query).ToString();
				return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer) });
			}
		}
	}
}
