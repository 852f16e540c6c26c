using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using AnnounceServer;
using Core;
using Core.Data.Server.Responses;
using Core.Interfaces;
using Core.Interfaces.Core.Data;
using Core.Mediator;
using Google.Apis.Json;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics;
using Kraken.Core.Language;
using Kraken.Core.SlotTemplate.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using LobbyAndroid;
using LobbyCore;
using LobbyCore.States.Startup.Substates;
using QuateTro.Apis.Midavik.v1.Data;
using Version = System.Version;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	public class LobbyCoreTests
	{
		/// <summary>
		/// Runs Game.LoadContent with AndroidGame's platform types, and stops it once every mapping is made: before it
		/// hands them to GlobalCore (which takes mappings once a process) and asks the window for its size
		/// </summary>
		private sealed class MappingsGame : Game
		{
			public ObjectMappings Mappings;

			protected override void RegisterPlatformTypes(ObjectMappings objectMappings)
			{
				// AndroidGame's RegisterPlatformTypes is non-public, and it runs on an
				// uninitialised instance so that AndroidGame's constructor never runs; only the
				// mappings are wanted.
				typeof(AndroidGame).GetMethod("RegisterPlatformTypes", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(AndroidGame)), new object[] { objectMappings });
				Mappings = objectMappings;
				// Throwing ends LoadContent here, before the mappings reach GlobalCore, which
				// takes them only once a process.
				throw new OperationCanceledException();
			}

			protected override GraphicsManager.WindowRequest CreateWindowRequest() => default;
		}

		/// <summary>
		/// The scenes and popups that load their layout package in their constructor: only the running engine, with its content, builds them
		/// </summary>
		private static readonly string[] LayoutBuilt =
		{
			"PlayerAlertScene", "SplashScene", "GdprPopup", "LoadingTransition", "PlayerJourneyPopup", "WorldMapScene", "WorldMapPopup",
			"TownConfirmationPopup", "LevelUpPopup", "NoCreditMessage", "SettingsPopup", "AppUpdatePopup", "ExtraWheelSpinPopup",
			"InformationPopup", "InsufficientFundsPopup", "CreditWheelScene", "SocialPopup", "StorePopup", "PurchaseConfirmPopup"
		};

		[Fact]
		public void EveryMappingTheGameMakesIsBuiltByTheMediatorAsItsClass()
		{
			// The IO instance is static, and ??= keeps the one another test has already set.
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			//No GameCore is constructed: the engine allows one a process
			var game = (MappingsGame)RuntimeHelpers.GetUninitializedObject(typeof(MappingsGame));
			// Reflection wraps the throw in a TargetInvocationException; the inner type is checked
			// so that any other failure still fails the test.
			var stopped = Assert.Throws<TargetInvocationException>(() => typeof(Game).GetMethod("LoadContent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null));
			Assert.IsType<OperationCanceledException>(stopped.InnerException);
			var mappings = game.Mappings.Services.Concat(game.Mappings.Creators).ToList();

			//IWorldMapSlot's class is a layout object (built from its ParsedPackage): the mediator cannot make one, and nothing asks it to
			Assert.Equal(new[] { "WorldMapSlot" }, mappings.Where(m => m.Item2.GetConstructor(Type.EmptyTypes) == null).Select(m => m.Item2.Name));

			//The same mappings without their creation callbacks, which reach for the running game (its window and mediator)
			var bare = new ObjectMappings();
			// The true flag marks service mappings, which GetService builds; creators take false
			// and are built by Create.
			foreach (var (i, t) in game.Mappings.Services) bare.Register(i, t, true);
			foreach (var (i, t) in game.Mappings.Creators) bare.Register(i, t, false);
			var mediator = new Mediator(bare);

			// Types without a parameterless constructor and the layout-built ones cannot be made
			// here.
			foreach (var (i, t) in mappings.Where(m => m.Item2.GetConstructor(Type.EmptyTypes) != null && !LayoutBuilt.Contains(m.Item2.Name)))
			{
				string build = game.Mappings.Services.Any(s => s.Item1 == i) ? "GetService" : "Create";
				// IsType requires exactly the mapped class, not a subclass.
				Assert.IsType(t, typeof(Mediator).GetMethod(build).MakeGenericMethod(i).Invoke(mediator, null));
			}
		}

		/// <summary>
		/// Version.Build is sent as the Patch number.
		/// </summary>
		private static string VersionJson(Version v) => $"{{ \"Major\": {v.Major}, \"Minor\": {v.Minor}, \"Patch\": {v.Build} }}";

		/// <summary>
		/// Starts CoreSubCheckAppValid the way StartupInstance does, on the compatibility the announce server answers
		/// </summary>
		private static (BaseState State, SlotFake.World World, Func<bool> Completed) CheckApp(Version min, Version max)
		{
			var response = NewtonsoftJsonSerializer.Instance.Deserialize<AnnounceResponse>(
				"{ \"Endpoints\": { \"Project\": \"lobby\", \"Endpoint\": \"local\" }, \"ServerCompatiblityVersion\": { \"MinVersion\": " +
				VersionJson(min) + ", \"MaxVersion\": " + VersionJson(max) + " } }");
			// ToData is a non-public static extension, and it is called so the test converts the
			// response as the announcer does.
			var announced = (AnnounceCompatibilityResponse)typeof(LobbyAnnouncer).Assembly.GetType("AnnounceServer.ServerExtensions")
				.GetMethod("ToData", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(AnnounceResponse) }).Invoke(null, new object[] { response });

			var world = new SlotFake.World();
			// The real VersionHandler is used, so the version checked is this build's own.
			world.Objects[typeof(IVersionHandler)] = new VersionHandler();
			// Announce answers its callback with null at once.
			world.Answers["IServer.Announce"] = a => { ((Action<InitialConnectionData>)a[0])(null); return null; };
			var state = new CoreSubCheckAppValid(world.Get<IMediator>(), announced.ClientCompatibility);
			bool completed = false;
			var stack = new StateStack();
			stack.SetStateList(new List<BaseState> { state });
			stack.OnSystemComplete += s => completed = true;
			stack.Start(null);
			return (state, world, () =>
			{
				typeof(GameStateService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
				stack.Update(TimeSpan.Zero);
				return completed;
			});
		}

		[Fact]
		public void TheStartupStopsBelowTheServersMinimumVersionAndGoesOnFromIt()
		{
			LanguageManager.StaticInit();
			// LanguageManager has to be initialised first so that GetString in the first check
			// finds the message.
			var app = new Version(new VersionHandler().GetVersion());

			// A minimum one patch above the app stops startup before Announce and shows the update
			// message.
			var below = CheckApp(new Version(app.Major, app.Minor, app.Build + 1), new Version(app.Major, app.Minor, app.Build + 1));
			Assert.False(below.State.IsComplete());
			Assert.DoesNotContain(below.World.Calls, c => c.Call == "IServer.Announce");
			Assert.Equal(LanguageManager.GetString("AppNeedsUpdating"), below.World.Calls.Single(c => c.Call == "IPlayerAlert.DisplayMessage").Args[0]);

			// An app version equal to the minimum is accepted.
			var from = CheckApp(app, app);
			Assert.True(from.Completed());
			Assert.Contains(from.World.Calls, c => c.Call == "IServer.Announce");
			Assert.DoesNotContain(from.World.Calls, c => c.Call == "IPlayerAlert.DisplayMessage");
		}
	}
}
