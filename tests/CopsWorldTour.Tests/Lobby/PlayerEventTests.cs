/*
 * Checks that PlayerEventService delivers each triggered event, in trigger order, to the handlers
 * given to Initialise and to one added afterwards. A GameCore is bound to the test's own thread
 * while the events are triggered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static Core.Common.Events.Defined;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Marketing.Services;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	public class PlayerEventTests
	{
		private sealed class PlayerEventRecorder : IPlayerEventHandler
		{
			public readonly List<PlayerEvent> Seen = new List<PlayerEvent>();
			public void Process(PlayerEvent eventData) => Seen.Add(eventData);
		}

		/// <summary>
		/// The engine only hands events on while a GameCore runs, on its thread
		/// </summary>
		private sealed class PlayerEventTestCore : GameCore
		{
			public PlayerEventTestCore() : base(Guid.NewGuid(), headless: true) { }
			protected override bool Init() => true;
			protected override bool LoadContent() => true;
			protected override bool PostLoadContent() => true;
		}

		[Fact]
		public void EachTriggeredEventReachesEveryRegisteredHandlerOnce()
		{
			// The event registry is static and shared between tests, so the event is defined only
			// if no earlier test has done so.
			if (!EventsService.IsEventRegistered(GameEvents.PlayerEvent)) EventsService.DefineEvent(GameEvents.PlayerEvent);
			var first = new PlayerEventRecorder();
			var second = new PlayerEventRecorder();
			var added = new PlayerEventRecorder();
			var service = new PlayerEventService();
			// first is passed twice here, yet the assertions below expect it to see each event
			// only once.
			service.Initialise(first, second, first);
			service.AddHandler(added);

			// A core already made in this process is reused; otherwise a headless test core is
			// built.
			GameCore core = GameCore.GetInstance() ?? new PlayerEventTestCore();
			// Marks the test's thread as the core's thread by setting the private field through
			// reflection.
			typeof(GameCore).GetField("GameCoreThreadID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(core, Environment.CurrentManagedThreadId);
			try
			{
				service.TriggerEvent(PlayerEvent.Type.LEVEL_UP, 4L);
				service.TriggerEvent(new PlayerEvent(PlayerEvent.Type.TOWN_UNLOCKED, "T02"));
			}
			finally
			{
				// Only a core this test made is cleared from the singleton, so a later test can
				// still build its own.
				if (core is PlayerEventTestCore) typeof(GameCore).GetField("_Singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}

			foreach (var handler in new[] { first, second, added })
			{
				Assert.Equal(new[] { PlayerEvent.Type.LEVEL_UP, PlayerEvent.Type.TOWN_UNLOCKED }, handler.Seen.Select(e => e.EventType));
				Assert.Equal(4L, handler.Seen[0].Data);
			}
		}
	}
}
