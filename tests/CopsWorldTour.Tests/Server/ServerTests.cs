/*
 * Checks two things in the server layer: how a parsed connection response becomes the game's start
 * data, and how a remote call made through CoreServer is retried after HTTP failures. The
 * conversion test deserializes a JSON answer with Newtonsoft and calls the non-public static
 * ServerConversion.ToData by reflection. The retry tests each build a Run, which sets up a
 * headless CoreServer through the mediator and asks for credit once. That request goes through a
 * generated client whose HTTP handler returns 500 for a set number of requests before it answers.
 * The tests then wait on Run's events and compare the request count with which callbacks fired.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Data.Server.Enums;
using Core.Data.Server.Responses;
using Core.Interfaces.Core.Data;
using Core.Interfaces.IO;
using Core.Interfaces.Server;
using Core.Mediator;
using Google.Apis.Http;
using Google.Apis.Json;
using Google.Apis.Services;
using QuateTro.Apis.Midavik.v1.Data;
using Server;
using Xunit;

namespace CopsWorldTour.Tests.Server
{
	public class ServerTests
	{
		[Fact]
		public void AnnouncePlusResponseBecomesTheGamesStartData()
		{
			// Times in this answer are in seconds: EconomyExpiryTime 1800 is expected back as 30
			// minutes, and UserExpiryTime 0 as TimeSpan.Zero.
			var response = NewtonsoftJsonSerializer.Instance.Deserialize<InitialConnectionResponse>("""
				{ "ServerTime": 1700000000, "LevelsPerCity": 10, "CurrentUserData": { "GUID": "guid-1" },
				  "CurrentTownData": { "Data": { "Name": "T02", "HumanName": "Paris", "Type": "HighRoller",
				      "Games": [ { "ID": "S1", "Name": "Cash Cops", "NRGSID": "nrgs-1" } ],
				      "HeistIDs": [ "HF03" ], "HeistNames": [ "Bank" ], "SlotStakes": [ 1, 2 ] },
				    "HeistUnlockCosts": [ 5 ], "GameUnlockCosts": [ 0, 3 ] },
				  "CurrentUserCredit": { "C1": 250000, "C2": 12, "C3": 1 },
				  "CurrentUserFreeCreditTimers": { "NextFacebookCredit": 11, "NextTwitterCredit": 22, "NextIntervalCredit": 33 },
				  "CurrentUserProgressionData": { "CurrentTown": "T02", "Level": 7, "KeyProgressionTotal": 100,
				    "KeyProgressionRemaining": 40, "UnlockedTowns": [ "T01", "T02" ] },
				  "CurrentUserTownProgression": { "Town": "T02", "GamesUnlocked": [ true, false ], "HeistsCounts": [ 4 ],
				    "HeistStars": [ 2 ], "Unlocked": true },
				  "CurrentStakes": { "Min": 100, "Max": 5000, "Default": 500 },
				  "EconomyExpiryTime": 1800, "UserExpiryTime": 0 }
				""");
			// The method is found by its name plus its parameter type, so the
			// InitialConnectionResponse overload is picked; if it is not found, GetMethod returns
			// null and the Invoke below throws.
			MethodInfo toData = typeof(CoreServer).Assembly.GetType("Server.Helper.ServerConversion")
				.GetMethod("ToData", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(InitialConnectionResponse) });

			// ToData is static, so Invoke takes null as its target.
			var data = (InitialConnectionData)toData.Invoke(null, new object[] { response });

			Assert.True(data.Success);
			Assert.Equal(10, data.LevelsPerTown);
			Assert.Equal("guid-1", data.GUID);
			// The JSON's Name becomes the town ID, HumanName becomes Name, and Type "HighRoller"
			// becomes HighRoller true.
			Assert.Equal(("T02", "Paris", true), (data.TownData.ID, data.TownData.Name, data.TownData.HighRoller));
			Assert.Equal(("S1", "nrgs-1"), (data.TownData.SlotData[0].Id, data.TownData.SlotData[0].NrgsId));
			Assert.Equal(new List<long> { 0, 3 }, data.TownData.SlotUnlockCosts);
			// C1, C2 and C3 map in order to Coins, Keys and TownUnlocks, the last one narrowed to
			// a short.
			Assert.Equal((250000L, 12L, (short)1), (data.CreditData.Coins, data.CreditData.Keys, data.CreditData.TownUnlocks));
			// The interval credit timer (33) is expected under FreeCreditType.WHEEL.
			Assert.Equal(new Dictionary<FreeCreditType, long> { { FreeCreditType.FACEBOOK, 11 }, { FreeCreditType.TWITTER, 22 }, { FreeCreditType.WHEEL, 33 } },
				data.FreeCreditTimers.NextAvailableDates);
			// KeyProgressionTotal and KeyProgressionRemaining come back as XpPerLevel and
			// XpRemaining.
			Assert.Equal(("T02", 7L, 100L, 40L), (data.UserProgression.CurrentTown, data.UserProgression.Level, data.UserProgression.XpPerLevel, data.UserProgression.XpRemaining));
			Assert.Equal(new[] { "T01", "T02" }, data.UserProgression.UnlockedTowns);
			Assert.Equal(new List<bool> { true, false }, data.TownProgression.SlotsUnlocked);
			Assert.Equal((100L, 5000L, 500L), (data.Stakes.MinBet, data.Stakes.MaxBet, data.Stakes.DefaultBet));
			Assert.Equal(TimeSpan.FromMinutes(30), data.EconomyExpiry);
			Assert.Equal(TimeSpan.Zero, data.UserExpiry);
		}

		[Fact]
		public void ACallThatFailsTwiceIsRetriedAndItsAnswerDelivered()
		{
			// With two failures, FakeServer answers requests 1 and 2 with 500 and request 3 with
			// the credit, so the call succeeds on its third try.
			var run = new Run(failures: 2);

			// The twenty-second wait bounds the test; it fails if the answer never arrives within
			// that time.
			Assert.True(run.Answered.Wait(TimeSpan.FromSeconds(20)));
			Assert.Equal(3, run.Fake.Requests);
			Assert.Equal(250000, run.Answer.C1);
			Assert.False(run.FailureCalled);
			Assert.Equal(0, run.Failures);
		}

		[Fact]
		public void ACallThatFailsThreeTimesGivesUpAndReportsTheServerFailure()
		{
			// With three failures every request gets 500; the expected count of exactly 3 means
			// CoreServer stops after the third try.
			var run = new Run(failures: 3);

			Assert.True(run.Failed.Wait(TimeSpan.FromSeconds(20)));
			Assert.Equal(3, run.Fake.Requests);
			// Giving up must reach both the call's own failure action and, once, the registered
			// IServerFailureListener.
			Assert.True(run.FailureCalled);
			Assert.Equal(1, run.Failures);
			Assert.False(run.Answered.IsSet);
		}

		/// <summary>
		/// A headless CoreServer made through the mediator, asking for the player's credit with the generated client
		/// whose HTTP handler answers the first requests with 500 and then with the credit.
		/// </summary>
		private sealed class Run : IServerFailureListener
		{
			public readonly FakeServer Fake;
			public readonly ManualResetEventSlim Answered = new ManualResetEventSlim();
			public readonly ManualResetEventSlim Failed = new ManualResetEventSlim();
			public UserCredit Answer;
			public bool FailureCalled;
			public int Failures;

			public Run(int failures)
			{
				// ??= keeps any IO instance an earlier test already set in this process.
				Kraken.Core.SystemTypes.IOInstance ??= new MemoryIo();
				Kraken.Core.GameLogic.DataManager.StaticInit();
				var mappings = new ObjectMappings();
				mappings.Register<IVersionHandler, AppVersion>(true);
				mappings.Register<IClientGuidStorage, GuidStorage>(true);
				mappings.Register<IServer, CoreServer>(true);
				var mediator = new Mediator(mappings);
				// The mediator hands the server back as IServer; the cast to CoreServer reaches
				// Initialise and RemoteMethod.
				var server = (CoreServer)mediator.GetService<IServer>();
				server.Initialise(mediator, "", "", headless: true);
				// Registering this Run is what routes server failures to OnServerFailed.
				server.RegisterListener(this);

				Fake = new FakeServer(failures);
				// The client's HttpClientFactory is swapped for FakeFactory, so every request of
				// this client reaches Fake.
				var client = new GTSocial(new BaseClientService.Initializer { HttpClientFactory = new FakeFactory(Fake) });
				// The success callback stores the credit and releases Answered; the failure
				// callback only sets a flag, because Failed is released by the listener.
				server.RemoteMethod(() => client.Midavik.Users.Getcredit(server.ClientGuid),
					credit => { Answer = credit; Answered.Set(); },
					() => FailureCalled = true);
			}

			/// <summary>
			/// Counts each reported failure and releases anyone waiting on Failed.
			/// </summary>
			public void OnServerFailed(IServer server, int failCode, string payload)
			{
				Failures++;
				Failed.Set();
			}
		}

		private sealed class FakeServer : HttpMessageHandler
		{
			private readonly int _Failures;
			public int Requests;

			public FakeServer(int failures) { _Failures = failures; }

			protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
			{
				// Interlocked.Increment returns the new count, so with _Failures 2 the counts 1
				// and 2 fail and 3 succeeds. It also keeps the count right if requests arrive on
				// different threads.
				bool fail = Interlocked.Increment(ref Requests) <= _Failures;
				return Task.FromResult(fail
					? new HttpResponseMessage(HttpStatusCode.InternalServerError)
					: new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{ \"C1\": 250000, \"C2\": 12, \"C3\": 1 }") });
			}
		}

		private sealed class FakeFactory : HttpClientFactory
		{
			private readonly FakeServer _Server;
			public FakeFactory(FakeServer server) { _Server = server; }
			/// <summary>
			/// The same FakeServer is returned for every client made, so Requests counts every
			/// request of the run.
			/// </summary>
			protected override HttpMessageHandler CreateHandler(CreateHttpClientArgs args) => _Server;
		}

		public sealed class AppVersion : IVersionHandler
		{
			public string GetVersion() => "1.2.3";
			public string GetServer() => "test";
		}

		/// <summary>
		/// Keeps the GUID in memory only; Load returns null until Save has been called.
		/// </summary>
		public sealed class GuidStorage : IClientGuidStorage
		{
			private string _Guid;
			public string DataManagerId => "ClientGuid";
			public string Load() => _Guid;
			public void Save(string guid) => _Guid = guid;
		}
	}
}
