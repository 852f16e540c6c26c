using Core;
using Core.Common.Controllers;
using Core.Data.Notifications;
using Core.Interfaces;
using Core.Mediator;
using Kraken.Core;
using Kraken.Core.GameLogic;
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
	}
}
