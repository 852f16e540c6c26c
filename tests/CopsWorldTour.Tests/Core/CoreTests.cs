using System;
using System.Linq;
using System.Reflection;
using Core;
using Core.Common.Controllers;
using Core.Common.Objects.Splines;
using Core.Data.Notifications;
using Core.Data.PlayerJourney;
using Core.Interfaces;
using Core.Interfaces.GameStructure;
using Core.Mediator;
using Kraken.Core;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using OpenTK;
using PlayerJourney.Data;
using Xunit;

namespace CopsWorldTour.Tests.Core
{
	public interface IClock { }
	public interface IPopup { IClock Clock { get; } int Shown { get; set; } }
	public sealed class Clock : IClock { }
	public sealed class Popup : IPopup
	{
		[MediatedService] public IClock Clock { get; set; }
		public int Shown { get; set; }
	}

	public class CoreTests
	{
		[Fact]
		public void MediatorKeepsOneServiceAndCreatesANewInstanceEachTimeWithItsCallbackOnce()
		{
			var mappings = new ObjectMappings();
			mappings.Register<IClock, Clock>(true);
			mappings.Register<IPopup, Popup>(false, p => p.Shown++);
			var mediator = new Mediator(mappings);

			var first = mediator.Create<IPopup>();
			var second = mediator.Create<IPopup>();

			Assert.Same(mediator.GetService<IClock>(), mediator.GetService<IClock>());
			Assert.NotSame(first, second);
			Assert.Same(mediator.GetService<IClock>(), first.Clock);
			Assert.Equal(1, first.Shown);
			Assert.Throws<System.Exception>(() => mediator.GetService<IPopup>());
		}

		[Fact]
		public void PlayerNotificationsKeepTheirCountsThroughTheDataManager()
		{
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			var notifications = new CorePlayerNotifications();
			notifications.SetCount(PlayerNotifications.TOWN_AVAILABLE, 2);
			notifications.Increment(PlayerNotifications.TOWN_AVAILABLE);

			var reloaded = new CorePlayerNotifications();
			Assert.Equal(3, reloaded.GetCount(PlayerNotifications.TOWN_AVAILABLE));
			reloaded.Consume(PlayerNotifications.TOWN_AVAILABLE, 5);
			Assert.Equal(0, new CorePlayerNotifications().GetCount(PlayerNotifications.TOWN_AVAILABLE));
		}

		[Fact]
		public void PlayerJourneyRecordKeepsACompletedStepThroughTheDataManager()
		{
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			DataManager.SetGameValue("PlayerJourneyData", null);
			//The record as Game registers it: a service that loads itself when the mediator makes it
			var mappings = new ObjectMappings();
			mappings.Register<IPlayerJourneyRecord, PlayerJourneyRecord>(true, playerRec => { playerRec.Load(); });
			var record = new Mediator(mappings).GetService<IPlayerJourneyRecord>();
			PlayerJourneyStep[] Completed(IPlayerJourneyRecord r) => Enum.GetValues<PlayerJourneyStep>().Where(r.IsComplete).ToArray();
			Assert.Empty(Completed(record));
			record.Complete(PlayerJourneyStep.HIGHROLLER_TRAVEL);

			//A new record sees the step complete (and not HIGHROLLER, whose name starts its name), and so does one after the engine reads its saved data back, as at the next start
			var reloaded = new PlayerJourneyRecord();
			reloaded.Load();
			Assert.Equal(new[] { PlayerJourneyStep.HIGHROLLER_TRAVEL }, Completed(reloaded));
			DataManagerRestart.ForgetMemory();
			DataManagerRestart.LoadSaved();
			var restarted = new PlayerJourneyRecord();
			restarted.Load();
			Assert.Equal(new[] { PlayerJourneyStep.HIGHROLLER_TRAVEL }, Completed(restarted));
		}

		[Fact]
		public void TravelAlongASplineNormalisedOrByLengthStartsFromThePointClosestToTheTraveller()
		{
			HeadlessEngine.Start();
			//A straight spline from (0,0) to (1000,0), its ends' control nodes beyond; each traveller stands at x 555
			var spline = new Spline(false, Enumerable.Range(-1, 13).Select(n => new SplineNode(new Vector2(n * 100, 0))).ToList());
			var normalised = new SplineNode(new Vector2(555, 0));
			var byLength = new SplineNode(new Vector2(555, 0));

			new Tweener(false).TravelNormalised(normalised, spline, spline.MaxT, 1);
			//travelled by distance: the closest point, x 510, is 510 along it
			new Tweener(false).Travel(byLength, spline, 900, 1);

			Assert.InRange(normalised.Position.X, 505, 605);
			Assert.InRange(byLength.Position.X, 505, 605);
		}

		[Fact]
		public void SettingTheMusicVolumeDuringAFadeFinishesTheFadeToTheNewTrack()
		{
			HeadlessEngine.Start();
			FieldInfo active = typeof(GameAudio).GetField("_ActiveMusic", BindingFlags.NonPublic | BindingFlags.Static);
			FieldInfo next = typeof(GameAudio).GetField("_NextMusic", BindingFlags.NonPublic | BindingFlags.Static);
			GameAudio.ReserveMusicChannel();
			GameAudio.PlayMusic("Audio/T01", fade: false);
			var first = (IAudioPlayer)active.GetValue(null);
			GameAudio.PlayMusic("Audio/T02");
			var second = (IAudioPlayer)next.GetValue(null);

			//The volume changes before the two seconds' fade is over: the fade ends at once, the new track playing
			GameAudio.SetVolume(0.3f, 1);

			Assert.True(first.IsDisposed());
			Assert.Same(second, active.GetValue(null));
		}
	}
}
