/*
 * Boots the lobby game through three lifecycle overrides called in turn: Init, LoadContent and
 * PostLoadContent. Init defines the native events and asks for a window built by the subclass.
 * LoadContent fills one ObjectMappings set with interface-to-implementation pairs, lets the
 * subclass add its platform types, installs the set through GlobalCore and caches the resulting
 * mediator. It then registers the content assemblies, loads heist scenarios and publishes the
 * screen size to package environmentals. PostLoadContent prepares layout orders and music
 * channels, then hands control to the CoreStartup state, which carries the same mediator onward.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Core;
using Core.Common.Controllers;
using Core.Common.Objects;
using Core.Data.Heists;
using Core.Interfaces;
using Core.Interfaces.Credit;
using Core.Interfaces.GameStructure;
using Core.Interfaces.Heist.UI;
using Core.Interfaces.Notifications;
using Core.Interfaces.Slots;
using Core.Interfaces.Social;
using Core.Interfaces.Store.Controllers;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.Store.States;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.States;
using Core.Mediator;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics;
using Kraken.Core.Layout;
using Kraken.Core.Platform.IAP;
using Kraken.Core.Social;
using Kraken.Core.Social.Achievements;
using Kraken.Core.SlotTemplate.Events;
using LobbyCore.Startup;
using LobbyCore.States;
using LobbyCore.States.Startup;
using Social.Scenes;
using Social.States;
using T01.Objects.Ambients;
using T02.Objects;
using T03.Objects.Tram;
using T04.Objects;
using T05.Objects;
using TownCore.Instance;
using TownCore.Scenes;
using CreditWheel;
using CreditWheel.Data;
using HeistCore;
using HeistCore.UI;
using PlayerJourney.Data;
using PlayerJourney.Popup;
using Server;
using Slots.Instance;
using Slots.Objects;
using Slots.Scenes;
using CALLANIX.Modules.UI;
using CALLANIX.Modules.UI.Popups;
using CALLANIX.Modules.UI.Popups.HighRoller;
using CALLANIX.Modules.UI.Popups.States;
using CALLANIX.Modules.Store.Controllers;
using CALLANIX.Modules.Store.Instance;
using CALLANIX.Modules.Store.Scenes;
using CALLANIX.Modules.Store.States.Store;
using AnnounceServer;
using Marketing.Services;

namespace LobbyCore
{
	/// <summary>
	/// Subclasses supply the window request and any platform-specific mappings; everything else
	/// about startup is fixed here.
	/// </summary>
	public abstract class Game : GameCore
	{
		//Set to true to see lots of debug messages in the console.
		const bool ENABLE_DEBUGGING = false;
		//If true disables debugging functionality, like road drawing.
		const bool PUBLIC_BUILD = true;

		public const int SLOT_BUFFER = 97;

		protected Game() : base(new Guid("9A3A3721-5716-40C5-9DFC-8A3AFEA6D7D8"), false, false, true, false) { }

		/// <summary>
		/// Called after all shared mappings are registered and before they are installed, so
		/// platform types go into the same mapping set.
		/// </summary>
		protected abstract void RegisterPlatformTypes(ObjectMappings objectMappings);

		protected abstract GraphicsManager.WindowRequest CreateWindowRequest();

		/// <summary>
		/// Null until LoadContent has installed the mappings, so nothing in Init can use it.
		/// </summary>
		protected IMediator Mediator { get; private set; }

		protected override bool Init()
		{
			// Events are defined first so they exist before the window and graphics are set up.
			NativeEventDefinition.DefineAllEvents(new[] { typeof(Core.Common.Events.Defined) });
			// The request comes from the subclass hook and is placed before
			// GraphicsManager.StaticInit runs.
			GraphicsManager.RequestWindow(CreateWindowRequest());
			GraphicsManager.StaticInit();

			return true;
		}

		protected override bool LoadContent()
		{
			// Each Register call pairs an interface with its implementation, a boolean flag and an
			// optional callback that receives the new object.
			ObjectMappings objectMappings = new ObjectMappings();
			// These callbacks read the Mediator property when they run, not when they are
			// registered. The property is only assigned after SetMappings below, so the callbacks
			// rely on objects being built after that point.
			objectMappings.Register<IPlayerNotifications, CorePlayerNotifications>(true, sc=>
			{
				sc.ListenToServer(Mediator.GetService<Core.Interfaces.Server.IServer>());
			});
			objectMappings.Register<IPlayerJourneyRecord, PlayerJourneyRecord>(true, playerRec => {playerRec.Load();});
			objectMappings.Register<Core.Interfaces.PlayerJourney.IPlayerJourneyPopup, PlayerJourneyPopup>(false, null);
			// Screen details take window 0's view size and its target size, both as OpenTK
			// vectors. The screen-size environmentals at the end of LoadContent are read back from
			// this service.
			objectMappings.Register<IScreenDetails, ScreenDetails>(true, details => {
				var window = GraphicsManager.GetWindow(0);
				OpenTK.Vector2 viewSize = new OpenTK.Vector2(window.GetViewWidth(), window.GetViewHeight());
				OpenTK.Vector2 targetSize = new OpenTK.Vector2(window.GetTargetSize().Width, window.GetTargetSize().Height);
				details.Initialise(viewSize, targetSize);
			});
			objectMappings.Register<IPlayerAlert, PlayerAlertScene>(true, null);
			objectMappings.Register<IStartupInstance, StartupInstance>(true, null);
			objectMappings.Register<Core.Interfaces.Scenes.ISplashScreen, SplashScene>(false, splash=>splash.SetMediator(Mediator));
			objectMappings.Register<Core.Interfaces.Scenes.IGdprPopup, GdprPopup>(false, null);
			objectMappings.Register<Core.Interfaces.Core.Data.IVersionHandler, VersionHandler>(true, null);
			objectMappings.Register<Core.Interfaces.IO.IClientGuidStorage, Core.Common.IO.ClientGuidStorage>(true, null);
			objectMappings.Register<Core.Interfaces.Transitions.ILoadingTransition, Core.Common.Transitions.LoadingTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Slots.Messengers.ISlotMessenger, Core.Common.Slots.CoreSlotMessenger>(true, null);
			objectMappings.Register<Core.Interfaces.Core.Audio.IMusicService, Core.Common.Audio.MusicService>(true, null);
			objectMappings.Register<Core.Interfaces.Core.GameEvents.IPlayerEventService, PlayerEventService>(true, null);

			//Transition mappings
			objectMappings.Register<Core.Interfaces.Transitions.IStartupToTownTransition, Core.Common.Transitions.StartupToTownTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.IStartupToWorldMapTransition, Core.Common.Transitions.StartupToWorldMapTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.IWorldMapToTownTransition, Core.Common.Transitions.WorldMapToTownTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.IWorldMapToSlotTransition, Core.Common.Transitions.WorldMapToSlotTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.ITownToSlotTransition, Core.Common.Transitions.TownToSlotTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.ITownToWorldMapTransition, Core.Common.Transitions.TownToWorldMapTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.ITownToHeistTransition, Core.Common.Transitions.TownToHeistTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.ISlotToTownTransition, Core.Common.Transitions.SlotToTownTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.IHeistToTownTransition, Core.Common.Transitions.HeistToTownTransition>(false, null);
			objectMappings.Register<Core.Interfaces.Transitions.ITownToTownTransition, Core.Common.Transitions.TownToTownTransition>(false, null);

			//Town mappings
			objectMappings.Register<Core.Interfaces.Towns.Instance.ITownInstance, TownInstance>(true, townInstance=>townInstance.Mediator = Mediator);

			objectMappings.Register<Core.Interfaces.WorldMap.IWorldMapScene, WorldMap.Scenes.WorldMapScene>(false, null);
			objectMappings.Register<Core.Interfaces.WorldMap.IWorldMapInstance, WorldMap.Instance.WorldMapInstance>(true, null);
			objectMappings.Register<Core.Interfaces.WorldMap.Popup.IWorldMapPopupBuildings, WorldMap.Objects.Popup.WorldMapPopupBuildings>(false, null);
			objectMappings.Register<Core.Interfaces.WorldMap.Popup.IWorldMapPopup, WorldMap.Scenes.WorldMapPopup>(false, null);
			objectMappings.Register<Core.Interfaces.WorldMap.Popup.ITownConfirmationPopup, WorldMap.Scenes.TownConfirmationPopup>(false, null);
			objectMappings.Register<Core.Interfaces.WorldMap.IWorldMapSlot, WorldMap.Objects.Popup.WorldMapSlot>(false, null);

			objectMappings.Register<ILevelUpPopup, LevelUpPopup>(false, levelUpPopup=>{});
			objectMappings.Register<ISlotInstance, SlotInstance>(true, null);
			
			objectMappings.Register<INoCreditMessage, NoCreditMessage>(false, null);

			objectMappings.Register<Core.Interfaces.Slots.Web.ISlotInterface, Core.Common.Slots.CoreSlotInterface>(true, null);
			objectMappings.Register<Core.Interfaces.Slots.Web.ISlotInput, SlotInput>(true, null);
			objectMappings.Register<Core.Interfaces.UI.IGameUI, GameUI>(true, null);
			
			objectMappings.Register<ISettingsState, GSSettings>(false, null);
			objectMappings.Register<ISettingsPopup, SettingsPopup>(false, null);
			objectMappings.Register<IAppUpdatePopup, AppUpdatePopup>(false, null);
			objectMappings.Register<IExtraWheelSpinPopup, ExtraWheelSpinPopup>(false, null);
			objectMappings.Register<IInformationPopup, InformationPopup>(false, null);
			objectMappings.Register<IHighRollerPopup, HighRollerPopup>(false, null);
			objectMappings.Register<IInsufficientFundsPopup, InsufficientFundsPopup>(false, null);
			
			objectMappings.Register<ICreditWheelScene, CreditWheelScene>(true, cws=> { cws.SetMediator(Mediator); });
			objectMappings.Register<Core.Interfaces.UI.Services.ICreditWheelService, CreditWheelService>(true, null);
			objectMappings.Register<ICreditWheelModel, CreditWheelModel>(false, null);
			objectMappings.Register<ISocialState, GSSocial>(false, null);
			objectMappings.Register<Social.Interfaces.Scenes.ISocialPopup, SocialPopup>(false, null);
			objectMappings.Register<Core.Interfaces.Store.Instances.IStoreInstance, StoreInstance>(true, storeInst=>storeInst.SetMediator(Mediator));
			objectMappings.Register<IStorePopup, StorePopup>(false, null);
			objectMappings.Register<IStoreState, GSStore>(false, null);
			objectMappings.Register<Core.Interfaces.Store.Instances.IPurchaseInstance, PurchaseInstance>(true, null);
			objectMappings.Register<Core.Interfaces.Store.Scenes.IPurchasePopup, PurchaseConfirmPopup>(false, null);
			objectMappings.Register<IPurchaseConsumer, PurchaseConsumer>(true, consumer=>consumer.SetMediator(Mediator));
			objectMappings.Register<IPurchaseVerifier, PurchaseVerifier>(true, verifier=>verifier.SetMediator(Mediator));
			objectMappings.Register<Core.Interfaces.Store.States.IPurchaseState, CALLANIX.Modules.Store.States.Purchase.GSPurchase>(false, null);

			objectMappings.Register<Core.Interfaces.Heist.IHeistInstance, HeistInstance>(false, null);
			objectMappings.Register<IHeistUI, HFUICore>(true, null);

			//Server
			objectMappings.Register<Core.Interfaces.Server.IServer, CoreServer>(true, null);
			objectMappings.Register<Core.Interfaces.Announce.IAnnouncer, LobbyAnnouncer>(true, null);

			// High Rollers
			objectMappings.Register<Core.Interfaces.HighRoller.IHighRollerService, CoreHighRollerService>(true, null);

			// Platform registrations are added last, after every shared pair above.
			RegisterPlatformTypes(objectMappings);

			// Installs the finished mappings with Mediator as the container type. Any mapping
			// added to objectMappings after this call is not part of what is installed here.
			GlobalCore.SetMappings<Mediator>(objectMappings);

			// From here on the registration callbacks and the services resolved below can use the
			// mediator.
			Mediator = GlobalCore.Mediator;

			// Heist assemblies are kept in their own list because they feed two places: custom
			// object storage and the scenario loader.
			List<Assembly> lobbyAssemblies = new List<Assembly>
			{
				typeof(HeistInstance).Assembly,
				typeof(HF01.HF01Model).Assembly,
				typeof(HF02.HF02Model).Assembly,
				typeof(HF03.HF03Model).Assembly,
				typeof(HF04.HF04Model).Assembly,
				typeof(HF05.HF05Model).Assembly,
				typeof(HF06.HF06Model).Assembly,
				typeof(HF07.HF07Model).Assembly,
				typeof(HF08.HF08Model).Assembly,
				typeof(HF09.HF09Model).Assembly,
				typeof(HF10.HF10Model).Assembly,
				typeof(HF11.HF11Model).Assembly,
				typeof(HF12.HF12Model).Assembly
			};

			List<Assembly> assemblyList = new List<Assembly>
			{
				typeof(Game).Assembly,
				typeof(Core.Data.Constants).Assembly,
				typeof(CustomObjectStorage).Assembly,
				typeof(WorldMap.Instance.WorldMapInstance).Assembly,
				typeof(SlotInstance).Assembly,

				typeof(TownScene).Assembly,
				typeof(UndergroundSign).Assembly,
				typeof(RainParticle).Assembly,
				typeof(T03Tram).Assembly,
				typeof(T04Spotlights).Assembly,
				typeof(T05Tram).Assembly,

				typeof(GameUI).Assembly,
				typeof(SocialPopup).Assembly,
				typeof(StorePopup).Assembly,
				typeof(CreditWheelService).Assembly,
				typeof(PlayerJourneyPageArrow).Assembly,
			};

			// Merges the heist assemblies into the main list so custom object storage also sees
			// types defined in them.
			assemblyList.AddRange(lobbyAssemblies);

			CustomObjectStorage.Register(assemblyList.ToArray());
			// The assemblies are stored before GetData is called, and the gathered scenario data
			// is then passed to HeistInstance.
			LobbyScenarioData.StoreAssemblies(lobbyAssemblies.ToArray());
			HeistInstance.LoadScenarios(LobbyScenarioData.GetData());
			
			// Resolving the service here runs its registered callback, which reads the window
			// sizes.
			var screenSize = Mediator.GetService<IScreenDetails>();
			var screenWH = screenSize.ScreenContainer.Bounds.Zw;
			
			// Invariant culture keeps the decimal separator a dot, so 1280.5 is stored as "1280.5"
			// and not "1280,5" on a comma locale. Each value is tagged as float for whoever parses
			// the environmental.
			PackageEnvironmentals.Environmentals["!SCREEN_WIDTH"] = new Tuple<string,Type>(screenWH.X.ToString(CultureInfo.InvariantCulture),typeof(float));
			PackageEnvironmentals.Environmentals["!SCREEN_HEIGHT"] = new Tuple<string,Type>(screenWH.Y.ToString(CultureInfo.InvariantCulture),typeof(float));
			
			// Purchase setup comes last, after the store and purchase mappings are already
			// installed.
			PurchaseManager.Instance.Init();

			return true;
		}

		protected override bool PostLoadContent()
		{
			// The achievement list is set to an empty list.
			SocialManager.SetAchievementList(new List<Achievement>());

			// Layout draw orders are loaded from the "Z_Orders" entry under Content/XML/.
			LayoutOrders.Init("Content/XML/", "Z_Orders");

			// Music plays on channels 14 and 15 in the music category, so these channels are given
			// to the music service before any state starts.
			Mediator.GetService<Core.Interfaces.Core.Audio.IMusicService>().Initialise(AudioService.Channels.CHANNEL_14, AudioService.Channels.CHANNEL_15, AudioService.Category.MUSIC);

			// Starting CoreStartup passes control to the state machine, with the mediator as the
			// shared service source for every later state.
			GameStateService.StartState(new CoreStartup(Mediator));

			return true;
		}
	}
}
