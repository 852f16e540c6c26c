/*
 * Connects the game's CoreServer to a MidavikApi without any network. Connect builds the server
 * through the mediator, then swaps its generated service for one whose HTTP handler passes each
 * request's method, API path and query to MidavikApi.Call. Answer turns the client's callback
 * style into a blocking call for the tests.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Core;
using Core.Interfaces.Core.Data;
using Core.Interfaces.IO;
using Core.Interfaces.Server;
using Core.Mediator;
using Google.Apis.Http;
using Google.Apis.Services;
using MidavikServer;
using QuateTro.Apis.Midavik.v1.Data;
using Server;
using Xunit;

namespace CopsWorldTour.Tests.Server
{
	/// <summary>
	/// The game's own server client (a headless CoreServer made through the mediator), whose generated client's requests
	/// the server stand-in's API answers in process
	/// </summary>
	internal static class InProcessServer
	{
		public static CoreServer Connect(MidavikApi api)
		{
			// IO is set only if no earlier test has set it, and DataManager is initialised before
			// the server reads from it.
			Kraken.Core.SystemTypes.IOInstance ??= new MemoryIo();
			Kraken.Core.GameLogic.DataManager.StaticInit();
			var mappings = new ObjectMappings();
			mappings.Register<IVersionHandler, ServerTests.AppVersion>(true);
			mappings.Register<IClientGuidStorage, ServerTests.GuidStorage>(true);
			mappings.Register<IServer, CoreServer>(true);
			var mediator = new Mediator(mappings);
			var server = (CoreServer)mediator.GetService<IServer>();
			server.Initialise(mediator, "", "", headless: true);
			// ServerService is replaced after Initialise, so the server's requests go through
			// ApiFactory's handler instead of the network.
			typeof(CoreServer).GetProperty(nameof(CoreServer.ServerService)).SetValue(server,
				new GTSocial(new BaseClientService.Initializer { HttpClientFactory = new ApiFactory(api) }));
			return server;
		}

		/// <summary>The answer a call of the client hands its callback</summary>
		public static T Answer<T>(Action<Action<T>> call)
		{
			// The callback may come on another thread. The event lets this thread wait up to 20
			// seconds, and the assert fails the test if no answer came.
			T answer = default;
			var answered = new ManualResetEventSlim();
			call(a => { answer = a; answered.Set(); });
			Assert.True(answered.Wait(TimeSpan.FromSeconds(20)));
			return answer;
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
				// The method name is whatever follows GameServer.ApiPath in the path, such as
				// users.getcredit, and the query string becomes the call's parameters.
				var answer = _Api.Call(request.Method.Method, path.Substring(path.IndexOf(GameServer.ApiPath) + GameServer.ApiPath.Length), HttpUtility.ParseQueryString(request.RequestUri.Query));
				// A null answer becomes a 404 with an empty body; any other answer is sent as a
				// 200 with its text.
				return Task.FromResult(new HttpResponseMessage(answer == null ? HttpStatusCode.NotFound : HttpStatusCode.OK) { Content = new StringContent(answer?.ToString() ?? "") });
			}
		}
	}
}
