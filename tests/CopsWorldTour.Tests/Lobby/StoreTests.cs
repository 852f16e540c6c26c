/*
 * Drives a coin pack purchase through GSPurchase, built by a Mediator from ObjectMappings, with
 * StoreTestPopup as its view; RunUntil pumps the engine's static updates until OnPurchaseComplete
 * sets _Completed. One test registers no server and expects failure. The other swaps in
 * PaidBilling and the real CoreServer, aimed at a local GameServer through the INI address in
 * DataManager's engine data. It restores all three in finally. SystemTypes, DataManager,
 * LanguageManager and PurchaseManager are process wide and shared with other tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CALLANIX.Modules.Store.Controllers;
using CALLANIX.Modules.Store.Instance;
using CALLANIX.Modules.Store.States.Purchase;
using CopsWorldTour.Tests.Server;
using Core;
using Core.Data.Server.Enums;
using Core.Data.Server.Store;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.IO;
using Core.Interfaces.Server;
using Core.Interfaces.Slots;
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
using Marketing.Services;
using MidavikServer;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Server;
using Slots.Instance;
using Xunit;

namespace CopsWorldTour.Tests.Lobby
{
	/// <summary>
	/// The purchase popup's view: it shows and goes at once, keeps the texts it was given, and its awards end at once
	/// </summary>
	public sealed class StoreTestPopup : IPurchasePopup, ILoadingVisual, IPurchaseElement, IAwardVisual
	{
		/// <summary>
		/// Display, Dismiss and StartAnimation loop over a copy of each list, so a listener that
		/// deregisters inside its callback does not change the list being enumerated.
		/// </summary>
		private readonly List<IAwardVisualListener> _Awarded = new List<IAwardVisualListener>();
		private readonly List<IPopupDismissedListener> _Dismissed = new List<IPopupDismissedListener>();
		private readonly List<IPopupDisplayedListener> _Displayed = new List<IPopupDisplayedListener>();

		/// <summary>
		/// Records every SetText in order; the tests read the last entry as the outcome message.
		/// </summary>
		public readonly List<string> Texts = new List<string>();

		/// <summary>
		/// The popup answers for its own loading visual, purchase element and both award visuals,
		/// so coin and key awards share one listener list.
		/// </summary>
		public ILoadingVisual LoadingVisual => this;
		public IPurchaseElement PurchaseElement => this;
		public IAwardVisual CoinAward => this;
		public IAwardVisual KeyAward => this;
		public string Name { get; set; } = "PurchaseConfirm";
		public bool Visible { get; set; }

		public void Display() { foreach (var l in _Displayed.ToArray()) l.OnPopupDisplayed(); }
		public void Dismiss() { foreach (var l in _Dismissed.ToArray()) l.OnPopupDismissed(this); }
		public void SetText(string text) => Texts.Add(text);
		/// <summary>
		/// Each award ends as soon as it starts, with this popup passed as the finished visual.
		/// </summary>
		public void StartAnimation() { foreach (var l in _Awarded.ToArray()) l.OnAnimationComplete(this); }

		public void RegisterListener(IPopupDismissedListener listener) => _Dismissed.Add(listener);
		public void DeregisterListener(IPopupDismissedListener listener) => _Dismissed.Remove(listener);
		public void RegisterListener(IPopupDisplayedListener listener) => _Displayed.Add(listener);
		public void DeregisterListener(IPopupDisplayedListener listener) => _Displayed.Remove(listener);
		public void RegisterListener(IAwardVisualListener listener) => _Awarded.Add(listener);
		public void DeregisterListener(IAwardVisualListener listener) => _Awarded.Remove(listener);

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
		/// <summary>
		/// Stays null until the purchase reports. xUnit makes a new instance per test, so each test
		/// starts at null, and RunUntil waits for a value.
		/// </summary>
		private bool? _Completed;

		void IPurchaseCompleteListener.OnPurchaseComplete(bool success) => _Completed = success;

		[Fact]
		public void APurchaseTheBillingLeavesUnpaidEndsInTheFailedStateAndChangesNoCredit()
		{
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			// Saved before the purchase, to show that a failed purchase leaves the count
			// unchanged.
			object purchasesBefore = DataManager.GetGameValue("PurchaseCount");

			// Uses only the store's own mappings with no preparation, so no server is registered.
			var (instance, popup) = Purchase(new ObjectMappings(), mediator => { });

			// Assert.False on a bool? also fails on null, so this requires the callback to have
			// reported failure.
			Assert.False(_Completed);
			Assert.False(instance.Success);
			Assert.Null(instance.NewCreditData);
			Assert.Equal(LanguageManager.GetString("PurchaseFailed"), popup.Texts.Last());
			Assert.Equal(purchasesBefore, DataManager.GetGameValue("PurchaseCount"));
		}

		[Fact]
		public void APaidPurchaseIsConfirmedByTheServerOnceAndAddsTheProductsCoins()
		{
			//The server stand-in, which the game's server client reaches at the address its INI names, and a billing that is paid
			string address = $"http://127.0.0.1:{Start.StartTests.FreePort()}/";
			// GameServer listens on a free local port, at the address the server client is about
			// to be given.
			var gameServer = new GameServer();
			gameServer.Start(address);
			SystemTypes.IOInstance ??= new MemoryIo();
			DataManager.StaticInit();
			// DataManager keeps its engine values in a private static store. The INI address
			// written here is what the server client reaches, and finally removes it again.
			var engineData = ((EngineData)typeof(DataManager).GetField("_EngineData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DataStore;
			engineData["INI#ServerAddress"] = address;
			var billing = new PaidBilling();
			// Billing is process wide, so finally restores the default implementation for later
			// tests.
			CrossInAppBilling.Current = billing;
			CoreServer server = null;
			try
			{
				var mappings = new ObjectMappings();
				// These are registered as services, as in InProcessServer.Connect, plus the player
				// event service and the slot instance.
				mappings.Register<IVersionHandler, ServerTests.AppVersion>(true);
				mappings.Register<IClientGuidStorage, ServerTests.GuidStorage>(true);
				mappings.Register<IServer, CoreServer>(true);
				mappings.Register<IPlayerEventService, PlayerEventService>(true);
				mappings.Register<ISlotInstance, SlotInstance>(true);
				// The server is fetched and initialised before the state starts, once the mediator
				// exists.
				var (instance, popup) = Purchase(mappings, mediator => (server = (CoreServer)mediator.GetService<IServer>()).Initialise(mediator, "", ""));

				//The new player's 100,000 coins and the pack's 50,000, as the server confirmed the billing's token
				Assert.True(_Completed);
				Assert.True(instance.Success);
				Assert.Equal(150000, instance.NewCreditData.Coins);
				Assert.Equal(LanguageManager.GetString("PurchaseSuccess"), popup.Texts.Last());
				Assert.Equal(new[] { "token-creditpack1" }, billing.Consumed);

				//The same token again is refused and adds nothing
				PurchaseConfirmData again = null;
				// The same product and token are posted straight to the economy client.
				server.Economy.ConfirmPurchase("creditpack1", "token-creditpack1", data => again = data);
				// Waits until the answer is in and the client has no comms pending.
				RunUntil(() => again != null && !server.AnyCommsPending());
				Assert.False(again.Success);
				Assert.Equal(150000, again.CreditData.Coins);
			}
			finally
			{
				// Runs even when an assert fails, so the billing, the address and the listening
				// server do not outlive the test.
				CrossInAppBilling.Current = new InAppBillingImplementation();
				engineData.Remove("INI#ServerAddress");
				gameServer.Stop();
			}
		}

		/// <summary>
		/// A purchase of the 50,000 coin pack through the store's own mappings (LobbyCore's Game.Main), with the popup's view
		/// standing for its scene and the Android layer's purchase handler over the billing, run until it completes
		/// </summary>
		private (IPurchaseInstance, StoreTestPopup) Purchase(ObjectMappings mappings, Action<Mediator> prepare)
		{
			LanguageManager.StaticInit();
			// The Android purchase handler type is loaded by name from the Android assembly;
			// passing true makes a missing type throw.
			SystemTypes.PurchaseHandler = typeof(Kraken.Android.SystemTypes).Assembly.GetType("Kraken.Android.AndroidPurchaseHandler", true);
			PurchaseManager.Instance.Init();

			// The creation callbacks below capture mediator and popup. They run only when the
			// mediator builds the objects, and by then mediator is assigned.
			Mediator mediator = null;
			StoreTestPopup popup = null;
			mappings.Register<IPurchaseInstance, PurchaseInstance>(true);
			// Registered as a creator rather than a service; popup keeps the last one built, which
			// is the one the tests inspect.
			mappings.Register<IPurchasePopup, StoreTestPopup>(false, p => popup = p);
			mappings.Register<IPurchaseConsumer, PurchaseConsumer>(true, c => c.SetMediator(mediator));
			mappings.Register<IPurchaseVerifier, PurchaseVerifier>(true, v => v.SetMediator(mediator));
			mappings.Register<IPurchaseState, GSPurchase>(false);
			mediator = new Mediator(mappings);
			prepare(mediator);

			var instance = mediator.GetService<IPurchaseInstance>();
			instance.RegisterListener(this);
			// The coins element for creditpack1 carries the 50,000 amount, and the product
			// supplies the price text and currency.
			mediator.Create<IPurchaseState>().StartState(mediator,
				new StoreElementData(StoreElementType.COINS, "creditpack1", false, false, 0, 50000),
				new ProductData("creditpack1", "£0.99", "GBP", 990000));
			// Returns after completion or after RunUntil's ten-second limit. On a timeout
			// _Completed stays null, and the tests' asserts fail.
			RunUntil(() => _Completed != null);
			return (instance, popup);
		}

		/// <summary>The engine's loop: timed callbacks (the billing's and the server's answers come on them) and state changes</summary>
		private static void RunUntil(Func<bool> done)
		{
			MethodInfo events = typeof(EventsService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static);
			MethodInfo states = typeof(GameStateService).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Static);
			var clock = Stopwatch.StartNew();
			// Reaching the ten-second wall-clock limit ends the loop without failing the test
			// itself.
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				// Each pass advances timed events by a full second, so callbacks scheduled after a
				// delay come due quickly.
				events.Invoke(null, new object[] { TimeSpan.FromSeconds(1), false });
				states.Invoke(null, null);
				Thread.Sleep(10);
			}
		}

		/// <summary>A billing that is paid: each purchase succeeds with a token of its product, and consuming it is recorded</summary>
		private sealed class PaidBilling : IInAppBilling
		{
			public readonly List<string> Consumed = new List<string>();

			public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(true);
			public Task DisconnectAsync() => Task.CompletedTask;
			/// <summary>
			/// No product info and no earlier purchases are ever reported.
			/// </summary>
			public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
				Task.FromResult<IEnumerable<InAppBillingProduct>>(new InAppBillingProduct[0]);
			public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
				Task.FromResult<IEnumerable<InAppBillingPurchase>>(new InAppBillingPurchase[0]);
			/// <summary>
			/// The token is the product id prefixed with token-, for example token-creditpack1 for
			/// the pack used here.
			/// </summary>
			public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload) =>
				Task.FromResult(new InAppBillingPurchase { ProductId = productId, Payload = payload, PurchaseToken = "token-" + productId });
			public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
			{
				Consumed.Add(purchaseToken);
				return Task.FromResult(true);
			}
		}
	}
}
