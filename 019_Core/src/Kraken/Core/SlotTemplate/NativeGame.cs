/*
 * Abstract base for a slot game that builds the shared static services in three phases driven by
 * GameCore. Init fixes the constants, defines the events, creates the connector, the log
 * controller, the optional force controller, the idle state and the idle controller, then
 * initialises them. LoadContent builds the error, credit/stake and development-build message
 * scenes, which read stakes and credit through the connector, so Init must have run first.
 * PostLoadContent hooks InitialLoadingComplete, whose handler finishes setup once: it registers
 * force scenarios and creates the button panel and payout listener. Subclasses supply the
 * connector, idle state, button panel, platform XML and splash assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Audio;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.SlotTemplate.Constants;
using Kraken.Core.SlotTemplate.Controllers;
using Kraken.Core.SlotTemplate.Controllers.Idle;
using Kraken.Core.SlotTemplate.Controllers.Logging;
using Kraken.Core.SlotTemplate.Connector;
using Kraken.Core.SlotTemplate.ButtonPanel;
using Kraken.Core.SlotTemplate.ButtonPanel.PanelState;
using Kraken.Core.SlotTemplate.CreditStakeMessage;
using Kraken.Core.SlotTemplate.DevelopmentBuildMessage;
using Kraken.Core.SlotTemplate.Errors;
using Kraken.Core.SlotTemplate.Events;
using Kraken.Core.SlotTemplate.ExtensionMethods;
using Kraken.Core.SlotTemplate.ForceController;
using Kraken.Core.SlotTemplate.Layouts;
using Kraken.Core.SlotTemplate.Music;
using Kraken.Core.SlotTemplate.PayoutListener;
using Kraken.Core.SlotTemplate.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Assets;
using Kraken.Core.Platform;


namespace Kraken.Core.SlotTemplate
{
    public abstract class NativeGame : GameCore
	{
		public static Random VisualRandom = new();
		public static Tweener Tweener = new Tweener(true);

		protected StateNameShower _StateNameShower;

		public static ErrorMessageScene ErrorMessage;
		public static CreditStakeMessage.CreditStakeMessage CreditStakeMessage;
		public static DevelopmentBuildMessage.DevelopmentBuildMessage DevelopmentBuildMessage;

		public static GameConnector Connector { get; private set; }

		/// <summary>
		/// Both properties forward to Connector, so reading them before Init assigns Connector
		/// throws a NullReferenceException.
		/// </summary>
		public static GambleStateController GambleController => Connector.GambleController;
		public static AutoplayController AutoplayController => Connector.AutoplayController;
		public static IdleController IdleController { get; private set; }
		public static LogController LogController { get; private set; }

		public static BaseButtonPanel ButtonPanel { get; private set; }

		public static BasePayoutListener PayoutListener { get; private set; }

		public static BaseState IdleState { get; private set; }

		protected abstract GameMode GetActiveGameMode();

		/// <summary>
		/// The base receives !publicBuild as its third argument and publicBuild as its fourth.
		/// </summary>
		protected NativeGame(Guid guid, bool debuggingEnabled, bool publicBuild):base(guid,debuggingEnabled, !publicBuild, publicBuild)
		{
			// An abstract call made from a constructor runs the override before the derived
			// constructor body, so GetActiveGameMode must not rely on state set there.
			CurrentGameMode = GetActiveGameMode();
		}

		protected bool RetrieveForcerOverrideIni()
		{
			// A missing or non-string value becomes null, which fails every comparison below.
			// Carriage returns are stripped and case is ignored, so "ON\r" gives "on" and counts
			// as enabled. Spaces are not trimmed, so " on" does not.
			string forceOverride = (DataManager.GetINIValue("ForcerActive") as string)?.ToLowerInvariant().Replace("\r", "");
			return "true".Equals(forceOverride) || "1".Equals(forceOverride) || "on".Equals(forceOverride);
		}

		protected abstract GameConnector CreateGameConnector();
		protected abstract BaseState CreateIdleState();

		protected virtual string ConfigIdleStateName() { return "Idle"; }
		protected virtual string ConfigStartButtonName() { return "StartButton"; }
		protected virtual Currency ConfigJackpotValue() { return new Currency(10000); }

		protected virtual IdleController CreateIdleController()
		{
			return new IdleController(TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
		}

		protected virtual LogController CreateLogController()
		{
			return new LogController();
		}

		protected virtual BasePayoutListener CreatePayoutListener()
		{
			return null;
		}

		protected internal virtual bool ShouldCreateForcer()
		{
			// A forcer is built in every non-production build, and in a production build only when
			// the override is on.
			return GameConstants.ForcerOverride || !GameConstants.ProductionBuild;
		}

		protected internal virtual Kraken.Core.SlotTemplate.ForceController.ConfigurableForceController CreateForceController()
		{
			return new Kraken.Core.SlotTemplate.ForceController.ConfigurableForceController(new OpenTK.Vector2(0, 1080), new Rect(0, 1080, 1920, 1080), 1000000000);
		}

		protected virtual ErrorMessageTheme GetErrorMessageTheme()
		{
			Graphics.Interfaces.IWindowInstance window = Graphics.GraphicsManager.GetWindow(0);
			// The box is half the target size and is offset by half of that, so it sits centred.
			// For a 1920x1080 target this gives a 960x540 rect at (480, 270).
			OpenTK.Vector2 size = new OpenTK.Vector2(window.GetTargetSize().Width/2, window.GetTargetSize().Height/2);
			OpenTK.Vector2 position = size/2;
			Rect rect = new Rect(position.X, position.Y, size.X, size.Y);
			// A white pixel stretched to the rect forms the backdrop, one Z step below
			// int.MaxValue.
			Sprite background = new Sprite(TextureManager.GetWhitePixel(), 0, 0)
			{
				Size = rect.Size(),
				Position = new OpenTK.Vector2(rect.X, rect.Y),
				Z = int.MaxValue - 1
			};
			return new ErrorMessageTheme("Graphics/System/DebugFont", rect, background);
		}

		protected CreditStakeTheme GetCreditStakeTheme()
		{
			Rect dimensions = new Rect(721, 1863, 485, 184);
			return new CreditStakeTheme(int.MaxValue, "Graphics/Fonts/Arial", dimensions, TextureManager.GetBlackPixel(), int.MaxValue - 1, true)
			{
				ChangeStakeBackScale = new OpenTK.Vector2(dimensions.Width, dimensions.Height),
				ChangeStakeTextScale = 100,
				InsertCreditBackScale = new OpenTK.Vector2(dimensions.Width, dimensions.Height),
				InsertCreditTextScale = 100,
			};
		}

		protected DevelopmentBuildMessageTheme GetDevelopmentBuildMessageTheme()
		{
			OpenTK.Vector2 size = new OpenTK.Vector2(961, 561);
			Rect textContainerDetails = new Rect(671, 451, 581, 220);
			return new DevelopmentBuildMessageTheme(TextureManager.GetWhitePixel(), size, "Graphics/System/DebugFont", new OpenTK.Vector2(671, 451))
			{
				TextContainerDetails = textContainerDetails,
				BackgroundHAlign = Sprite.HorizontalAlignment.CENTER,
				BackgroundVAlign = Sprite.VerticalAlignment.CENTER,
				BackgroundScale = new OpenTK.Vector2(textContainerDetails.Width,textContainerDetails.Height)
			};
		}

		protected abstract ButtonPanel.BaseButtonPanel LoadAndCreateButtonPanel();

		protected virtual WindowLayout GetWindowLayout()
		{
			return new VideoBetLayout();
		}

		protected virtual Type[] ExtraEventHolderClasses(){ return null; }

		protected override bool Init()
		{
			// The INI override can only take effect in a public build without debugging. With
			// Debug=false, PublicBuild=true and ForcerActive "on", ForcerOverride is true. Any
			// debug build passes false whatever the INI says.
			bool forceDebugOverrun = !Debug && PublicBuild;
			GameConstants.ConstantInit(Debug, PublicBuild, RetrieveForcerOverrideIni()&&forceDebugOverrun, IsSingleGameMode());
			GameConstants.GameInit(ConfigIdleStateName(), ConfigStartButtonName(), ConfigJackpotValue());
			SetPersistantLogCount(CurrentGameMode);
			// The template events are always defined first. Extra holder types are appended after
			// them, with null entries dropped and a null array skipped.
			List<Type> eventsToDefine = new List<Type>{ typeof(DefinedTemplateEvents) };
			Type[] extraEvents = ExtraEventHolderClasses();
			if (extraEvents != null)
			{
				eventsToDefine.AddRange(extraEvents.Where(extraType => extraType != null));
			}
			NativeEventDefinition.DefineAllEvents(eventsToDefine.ToArray());
			Connector = CreateGameConnector();
			LogController = CreateLogController();
			// The force controller is only attached to the connector here. Its scenarios are
			// registered and it is initialised later, in InitialLoadingComplete.
			if (ShouldCreateForcer())
			{
				Connector.ConfigForceController = CreateForceController();
			}
			IdleState = CreateIdleState();
			// The idle state's Category must equal the name passed through ConfigIdleStateName
			// into GameConstants.GameInit, otherwise Init aborts with an exception.
			if(!IdleState.Category.Equals(GameConstants.IdleStateName))
				throw new Exception("The defined Idle State has to have the name configured in 'GameConstants.IDLE_STATE_NAME'");
			IdleController = CreateIdleController();

			// This hook is removed in Dispose.
			EventsService.HookEvent(DefinedTemplateEvents.GameEvents.InitialLoadingComplete, InitialLoadingStateComplete);

			GetWindowLayout().GenerateWindows(CurrentGameMode);
			GameMusic.Init(0.6f, 0.3f, AudioService.Channels.CHANNEL_16, AudioService.Channels.CHANNEL_15);
			// Initialisation follows creation. AutoplayController resolves through Connector, so
			// Connector must be set before this line.
			Connector.Init();
			LogController.Init();
			IdleController.Init();
			AutoplayController.Init();
			return true;
		}

		protected virtual void SetPersistantLogCount(GameMode gameMode)
		{
			// Only OGAPI mode sets the count. Other modes leave the Logger value unchanged.
			if(gameMode == GameMode.OGAPI)
				Logger.PlatformLogsGamePersistenceCount = 5;
		}

		protected virtual bool IsSingleGameMode()
		{
			return false;
		}

		protected override bool LoadContent()
		{
			// Z orders load before any scene is built, so the layouts created below can use them.
			Layout.LayoutOrders.Init("Content/", "Z_Orders");

			LoadPlatformXML();

			// Each Load hook runs before its scene is constructed, so a subclass can load assets
			// that the theme needs.
			LoadErrorMessage();
			ErrorMessage = new ErrorMessageScene(GetErrorMessageTheme());
			LoadCreditStakeMessage();
			// Reads the stakes, credit bank and current stake through Connector, which Init must
			// already have created.
			CreditStakeMessage = new CreditStakeMessage.CreditStakeMessage(GetCreditStakeTheme(), Connector.GetAvailableStakes(), PalGateway.ActivePal.GetCreditBank(true), Connector.CurrentStakeValue);
			LoadDevelopmentBuildMessage();
			// Without the forcer override this method leaves DevelopmentBuildMessage unassigned.
			if (GameConstants.ForcerOverride)
			{
				DevelopmentBuildMessage = CreateDevelopmentBuildMessage();
			}
			LoadSplashAssets();
			if (IsDemoMode())
				LoadDemoBanner();
			if (IsTournamentMode())
				LoadTournamentBanner();
			return true;
		}

		protected virtual DevelopmentBuildMessage.DevelopmentBuildMessage CreateDevelopmentBuildMessage()
		{
			return new DevelopmentBuildMessage.DevelopmentBuildMessage(GetDevelopmentBuildMessageTheme());
		}

		private bool IsDemoMode()
		{
			// Demo and tournament banners apply only in DESKTOP mode, and only when the matching
			// configurable is set.
			return CurrentGameMode == GameMode.DESKTOP && GameConfigurables.DesktopDemoMode;
		}
		protected virtual void LoadDemoBanner(){}
		protected virtual void UnLoadDemoBanner(){}
		
		private bool IsTournamentMode()
		{
			return CurrentGameMode == GameMode.DESKTOP && GameConfigurables.DesktopTournamentMode;
		}
		protected virtual void LoadTournamentBanner(){}
		protected virtual void UnLoadTournamentBanner(){}

		protected abstract void LoadPlatformXML();

		protected virtual void LoadErrorMessage(){}
		protected virtual void LoadCreditStakeMessage(){}
		protected virtual void LoadDevelopmentBuildMessage(){}
		protected abstract void LoadSplashAssets();

		protected override bool PostLoadContent()
		{
			// The active currency is always GBP, whatever the mode.
			SetActiveCurrencyType(Currency.SupportedRegion.GBP);
			// This is a second handler on the same event as InitialLoadingStateComplete, hooked
			// only after content is loaded.
			EventsService.HookEvent(DefinedTemplateEvents.GameEvents.InitialLoadingComplete, InitialLoadingComplete);
			OnPostLoadComplete();
			return true;
		}

		void InitialLoadingComplete(object obj)
		{
			// The handler unhooks itself first, so the setup below runs once even if the event
			// fires again.
			EventsService.UnHookEvent(DefinedTemplateEvents.GameEvents.InitialLoadingComplete, InitialLoadingComplete);
			_StateNameShower = new StateNameShower(new Rect(10, 10, 780, 700), "Graphics/Fonts/Arial", int.MaxValue, 20);
			if (Connector.ConfigForceController != null)
			{
				// Scenarios are registered on the forcer before its Init runs.
				Connector.RegisterScenarios(Connector.ConfigForceController);
				Connector.ConfigForceController.Init();
			}
			ButtonPanel = LoadAndCreateButtonPanel();
			// The initial panel state defaults to null unless a subclass overrides
			// InitialButtonPanelState.
			ButtonPanel.Init(InitialButtonPanelState());
			// When the connector has a platform monitor, the panel's lock is disabled.
			if (Connector?.PlatformMonitor != null)
				ButtonPanel.DisableLock = true;
			// PayoutListener is null unless CreatePayoutListener is overridden.
			PayoutListener = CreatePayoutListener();
		}

		protected virtual BasePanelState InitialButtonPanelState()
		{
			return null;
		}

		protected abstract void OnPostLoadComplete();

		protected virtual void InitialLoadingStateComplete(object data)
		{
		}

		public override void Dispose()
		{
			// Removes the hook added in Init and the event definitions before base disposal.
			EventsService.UnHookEvent(DefinedTemplateEvents.GameEvents.InitialLoadingComplete, InitialLoadingStateComplete);
			NativeEventDefinition.UnDefineAllEvents();
			base.Dispose();
		}
	}
}
