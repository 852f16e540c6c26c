using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using CALLANIX.Modules.Store.Controllers;
using CALLANIX.Modules.Store.Instance;
using CALLANIX.Modules.Store.States.Purchase;
using Core;
using Core.Data.Server.Enums;
using Core.Data.Server.Store;
using Core.Interfaces.Store.Controllers;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.Store.States;
using Core.Interfaces.UI.Popups.Listeners;
using Core.Mediator;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.Platform.IAP;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	/// <summary>
	/// The purchase popup's view: it shows and goes at once, and keeps the texts it was given
	/// </summary>
	public sealed class StoreTestPopup : IPurchasePopup, ILoadingVisual, IPurchaseElement
	{
		private readonly List<IPopupDismissedListener> _Dismissed = new List<IPopupDismissedListener>();
		private readonly List<IPopupDisplayedListener> _Displayed = new List<IPopupDisplayedListener>();

		public readonly List<string> Texts = new List<string>();

		public ILoadingVisual LoadingVisual => this;
		public IPurchaseElement PurchaseElement => this;
		public IAwardVisual CoinAward => null;
		public IAwardVisual KeyAward => null;
		public string Name { get; set; } = "PurchaseConfirm";
		public bool Visible { get; set; }

		public void Display() { foreach (var l in _Displayed.ToArray()) l.OnPopupDisplayed(); }
		public void Dismiss() { foreach (var l in _Dismissed.ToArray()) l.OnPopupDismissed(this); }
		public void SetText(string text) => Texts.Add(text);

		public void RegisterListener(IPopupDismissedListener listener) => _Dismissed.Add(listener);
		public void DeregisterListener(IPopupDismissedListener listener) => _Dismissed.Remove(listener);
		public void RegisterListener(IPopupDisplayedListener listener) => _Displayed.Add(listener);
		public void DeregisterListener(IPopupDisplayedListener listener) => _Displayed.Remove(listener);

		public void SetPrice(string price) { }
		public void SetQuantity(string quantityText) { }
		public void SetProduct(string productId) { }
		public void SetPopular() { }
		public void SetSale() { }
		public void Show() => Visible = true;
		public void Hide() => Visible = false;
		public bool IsDisposed() => false;
		public void Dispose() { }
	}

	public class StoreTests : IPurchaseCompleteListener
	{
		private bool? _Completed;

		void IPurchaseCompleteListener.OnPurchaseComplete(bool success) => _Completed = success;

		[Fact]
		public void APurchaseTheBillingLeavesUnpaidEndsInTheFailedStateAndChangesNoCredit()
		{
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			LanguageManager.StaticInit();
			object purchasesBefore = DataManager.GetGameValue("PurchaseCount");

			//The purchase handler the Android layer gives the engine, over the billing stand-in
			SystemTypes.PurchaseHandler = typeof(Kraken.Android.SystemTypes).Assembly.GetType("Kraken.Android.AndroidPurchaseHandler", true);
			PurchaseManager.Instance.Init();

			//The store's own mappings (LobbyCore's Game.Main), with the popup's view standing for its scene
			Mediator mediator = null;
			StoreTestPopup popup = null;
			var mappings = new ObjectMappings();
			mappings.Register<IPurchaseInstance, PurchaseInstance>(true);
			mappings.Register<IPurchasePopup, StoreTestPopup>(false, p => popup = p);
			mappings.Register<IPurchaseConsumer, PurchaseConsumer>(true, c => c.SetMediator(mediator));
			mappings.Register<IPurchaseVerifier, PurchaseVerifier>(true, v => v.SetMediator(mediator));
			mappings.Register<IPurchaseState, GSPurchase>(false);
			mediator = new Mediator(mappings);

			var instance = mediator.GetService<IPurchaseInstance>();
			instance.RegisterListener(this);
			mediator.Create<IPurchaseState>().StartState(mediator,
				new StoreElementData(StoreElementType.COINS, "creditpack1", false, false, 0, 50000),
				new ProductData("creditpack1", "£0.99", "GBP", 990000));

			//The engine's loop: timed callbacks (the billing's answers come on them) and state changes
			MethodInfo events = typeof(EventsService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static);
			MethodInfo states = typeof(GameStateService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static);
			var clock = Stopwatch.StartNew();
			while (_Completed == null && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				events.Invoke(null, new object[] { TimeSpan.FromSeconds(1), false });
				states.Invoke(null, null);
				Thread.Sleep(10);
			}

			Assert.False(_Completed);
			Assert.False(instance.Success);
			Assert.Null(instance.NewCreditData);
			Assert.Equal(LanguageManager.GetString("PurchaseFailed"), popup.Texts.Last());
			Assert.Equal(purchasesBefore, DataManager.GetGameValue("PurchaseCount"));
		}
	}
}
