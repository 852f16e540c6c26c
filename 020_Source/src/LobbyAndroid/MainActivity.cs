/*
 * Hosts the game view and a slot web view in one activity and links them through the mediator.
 * OnCreate configures the web view, injects the LobbyInterface bridge and event-listener script,
 * and routes game touches through a GameTouchListener. OnGamePostLoad runs after content loads and
 * gives the slot messenger callbacks to load a URL, run script and exit. Once the server reports
 * it is initialised, Adjust tracking starts in sandbox or production mode. MainApplication tracks
 * the current activity and forwards pause and resume to Adjust.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Core;
using Core.Interfaces;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.Server;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.Slots.Web;
using Kraken.Android;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Language;
using LobbyAndroid.Source;
using LobbyAndroid.Source.Web;
using AdjustAnalytics.Android;

using IOnEventTrackingFailedListener = Com.Adjust.Sdk.IOnEventTrackingFailedListener;
using IOnEventTrackingSucceededListener = Com.Adjust.Sdk.IOnEventTrackingSucceededListener;
using IOnSessionTrackingFailedListener = Com.Adjust.Sdk.IOnSessionTrackingFailedListener;
using IOnSessionTrackingSucceededListener = Com.Adjust.Sdk.IOnSessionTrackingSucceededListener;

using Defined = Kraken.Core.Events.Defined;

using System.IO;

namespace LobbyAndroid
{
    /// <summary>
    /// SingleTask keeps a single instance. Because orientation and screen-size changes are listed,
    /// rotation reaches the activity as a configuration change instead of restarting it.
    /// </summary>
    [Activity(Label = "Cops World Tour",
        Name = "uk.co.fenveren.kraken.copsworldtour.MainActivity",
        Theme = "@android:style/Theme.Black.NoTitleBar.Fullscreen",
        ScreenOrientation = ScreenOrientation.SensorLandscape,
        Icon = "@drawable/icon",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden,
        LaunchMode = LaunchMode.SingleTask, MainLauncher = true)]
    public class MainActivity : KrakenActivity, IOnEventTrackingFailedListener, IOnEventTrackingSucceededListener, IOnSessionTrackingFailedListener,
        IOnSessionTrackingSucceededListener, IServerInitialisedListener
    {
        private const string TUNE_CONVERSION_KEY = "YOUR_TUNE_CONVERSION_KEY";
        private const string TUNE_ADVERTISER_ID = "YOUR_TUNE_ADVERTISER_ID";

        private const string ADJUST_TOKEN = "YOUR_ADJUST_APP_TOKEN";

        /// <summary>
        /// Static, so shared by every instance. OnCreate replaces both each time it runs, and the
        /// lambdas below read whichever is current.
        /// </summary>
        private static WebView _WebView;
        private static Source.Web.JavascriptCallback _Callback;
        private LobbyInterface _WebviewInterface;
        private GameTouchListener _GameTouchListener;

        public MainActivity() : base(typeof(AndroidGame), true)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _Callback = new JavascriptCallback();

            // Fixes the top meter strip at 97 pixels tall. UpdateWebViewSize adds the same 97,
            // scaled, to the web view's top margin so the two do not overlap.
            FindViewById<View>(Resource.Id.meter_container_top).LayoutParameters =
                new RelativeLayout.LayoutParams(0, 97);

            _WebView = FindViewById<LobbyWebView>(Resource.Id.webView);
            // Stays hidden until LoadSlotGame shows it for a slot.
            _WebView.Visibility = ViewStates.Invisible;

            _WebView.Settings.JavaScriptEnabled = true;
            _WebView.Settings.AllowFileAccess = true;
            _WebView.Settings.DomStorageEnabled = true;
            _WebView.Settings.DatabaseEnabled = true;
            _WebView.Settings.DatabasePath = "/data/data/com.lannenor.copsworldtour/databases/";
            _WebView.Settings.SetAppCacheMaxSize(8 * 1048576);
            _WebView.Settings.SetAppCachePath("/data/data/com.lannenor.copsworldtour/cache/");
            _WebView.Settings.SetAppCacheEnabled(true);

            // The bridge object is kept in a field because OnGamePostLoad later attaches the slot
            // interface to it, so OnGamePostLoad depends on OnCreate having run first.
            _WebView.AddJavascriptInterface(_WebviewInterface = new LobbyInterface(), "LobbyInterface");

            var layoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);
            layoutParameters.SetMargins(0, 0, 0, 0);

            _WebView.LayoutParameters = layoutParameters;

            string evenListenerjs;
            // The listener script is read once from the app assets and handed to CustomWebClient
            // with the shared callback.
            using (var w = new StreamReader(Assets.Open("Javascript/EventListener.js")))
            {
                evenListenerjs = w.ReadToEnd();
            }

            _WebView.SetWebViewClient(new CustomWebClient(GameView, evenListenerjs, _Callback));
            _WebView.SetWebChromeClient(new CustomChromeClient(GameView));

            // The web view gets no touch listener of its own. The game view's listener starts with
            // InsideSlot false, and LoadSlotGame and ExitGame switch it.
            _WebView.SetOnTouchListener(null);
            GameView.SetOnTouchListener(_GameTouchListener = new GameTouchListener());
            _GameTouchListener.InsideSlot = false;

            // Runs whenever the engine's viewport changes, so the web view follows the game view's
            // on-screen area.
            EventsService.HookEvent(Defined.Graphics.ViewPortChanged, UpdateWebViewSize);
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            GlobalCore.Mediator.GetService<IRatingService>().IncrementLaunches(false);
        }

#pragma warning disable 169
        public void UpdateWebViewSize(object data)
        {
            // Layout changes must happen on the UI thread, whatever thread raised the event.
            RunOnUiThread(() =>
            {
                var win = Kraken.Core.Graphics.GraphicsManager.GetWindow(0);

                var parameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.MatchParent);

                // The margins inset the web view to the game view within window 0. Left is the
                // view offset, top adds the 97 meter height times the vertical window scale, and
                // right and bottom are what remains. With offset Y 0 and scale 0.5, the top is
                // 48.5, which Math.Round rounds to even as 48. A 1280-wide window with a 1200-wide
                // view and offset X 40 leaves a right margin of 40.
                parameters.SetMargins((int) Math.Round(win.GetViewOffset().X),
                    (int) Math.Round(win.GetViewOffset().Y + 97 * win.GetWindowScaleY()),
                    (int) Math.Round(win.GetWindowSize().Width - win.GetView().Width - win.GetViewOffset().X),
                    (int) Math.Round(win.GetWindowSize().Height - win.GetView().Height - win.GetViewOffset().Y));

                _WebView.LayoutParameters = parameters;
                // Asks for a new layout pass so the new margins take effect.
                _WebView.RequestLayout();
            });
        }
#pragma warning restore 169

        public override int GetMainContentView() => Resource.Layout.main;

        public override int GetMainContentViewId() => Resource.Id.root_container;
        public override int GetGameContentView() => 0;
        public override int GetGameSplash() => Resource.Id.game_view_splash;
        public override int GetGameIcon() => Resource.Drawable.icon;
        public override int GetNotificationIcon() => Resource.Drawable.icon;
        public override string GetActivityStartAction() => "uk.co.fenveren.kraken.copsworldtour.NOTIFICATION_LAUNCH";
        /// <summary>
        /// Six entries, one for each index in GetLicenseOrder.
        /// </summary>
        public override string[] GetLicenseParts() => new string[]
        {
            "LICENSE_KEY_PART_3",
            "LICENSE_KEY_PART_6",
            "LICENSE_KEY_PART_5",
            "LICENSE_KEY_PART_2",
            "LICENSE_KEY_PART_4",
            "LICENSE_KEY_PART_1"
        };
        public override int[] GetLicenseOrder() => new int[]
        {
            5, 3, 0, 4, 2, 1
        };

        protected override string GetPermissionTitle(string permission)
        {
            // Only the accounts permission has localised text. Any other permission gets an empty
            // title, and GetPermissionDescription does the same.
            if (permission == "android.permission.GET_ACCOUNTS")
            {
                return LanguageManager.GetString("PlayPermissionTitle");
            }

            return "";
        }

        protected override string GetPermissionDescription(string permission)
        {
            if (permission == "android.permission.GET_ACCOUNTS")
            {
                return LanguageManager.GetString("PlayPermissionMessage");
            }

            return "";
        }

        //  reigster our interface and also a post load event on slot messenger
        public void OnGamePostLoad(IMediator mediator)
        {
            //  register the webviews javascript interface
            _WebviewInterface.SetSlotInterface(mediator.GetService<ISlotInterface>());
            
            //  register post initialisation actions
            var slotMessenger = mediator.GetService<ISlotMessenger>();

            //  javascript work
            //  game loader & exiter
            slotMessenger.SetSlotGameLoader(LoadSlotGame);
            // Script runs on the UI thread against the shared callback. onComplete is handed to a
            // zero-length TimedCallback instead of being called inline, and a null onComplete is
            // skipped.
            slotMessenger.SetJavascripAction((string javascript, Action onComplete) =>
            {
                RunOnUiThread(() =>
                {
                    _WebView.EvaluateJavascript(javascript, _Callback);
                    new TimedCallback(new TimeSpan(0L), () => { onComplete?.Invoke(); }); 
                });
            });

            slotMessenger.SetSlotGameUnloader(ExitGame);

            // Registers for the server-initialised notice that starts Adjust; OnServerInitialised
            // removes this listener again.
            GlobalCore.Mediator.GetService<IServer>().RegisterListener(this);
        }

        public void LoadSlotGame(string url, Action onComplete)
        {
            RunOnUiThread(() =>
            {
                // The web view is shown beneath the game view: the game view gets the higher Z and
                // is brought to front so its drawing stays on top. InsideSlot tells the touch
                // listener a slot is open. Unlike the other callbacks, onComplete here is invoked
                // without a null check.
                _WebView.Visibility = ViewStates.Visible;
                _WebView.LoadUrl(url);
                _WebView.SetZ(0);
                GameView.SetZ(1);
                GameView.BringToFront();
                _GameTouchListener.InsideSlot = true;
                new TimedCallback(new TimeSpan(0L), () => { onComplete(); });
            });
        }
        public void ExitGame(Action onComplete)
        {
            RunOnUiThread(() =>
            {
                // Clears InsideSlot and hides the web view without loading another page. A null
                // onComplete is skipped.
                _GameTouchListener.InsideSlot = false;
                _WebView.Visibility = ViewStates.Invisible;
                new TimedCallback(new TimeSpan(0L), () => { onComplete?.Invoke(); });
            });
        }

        public void OnServerInitialised(IServer server)
        {
            // Defaults are debug logging in the sandbox environment. Only an endpoint exactly
            // equal to "production" switches to suppressed logs and the production environment,
            // since Equals compares case-sensitively.
            var logLevel = Com.Adjust.Sdk.LogLevel.Debug;
            var adjustEnv = "sandbox";
            if (server.ServerEndPoint.Equals("production"))
            {
                logLevel = Com.Adjust.Sdk.LogLevel.Supress;
                adjustEnv = "production";
            }
            
            // This activity is passed as the context and as all four result listeners, each of
            // which only logs the message.
            var config = new Com.Adjust.Sdk.AdjustConfig(this, ADJUST_TOKEN, adjustEnv);
            config.SetOnEventTrackingFailedListener(this);
            config.SetOnEventTrackingSucceededListener(this);
            config.SetOnSessionTrackingFailedListener(this);
            config.SetOnSessionTrackingSucceededListener(this);
            config.SetLogLevel(logLevel);
            config.SetSendInBackground(true);
            Com.Adjust.Sdk.Adjust.OnCreate(config);
            
            // Deregistering means the Adjust set-up runs once for each registration.
            GlobalCore.Mediator.GetService<IServer>().DeregisterListener(this);
        }

        public void OnFinishedEventTrackingFailed(Com.Adjust.Sdk.AdjustEventFailure p0)
        {
            Kraken.Core.ErrorManagement.Logger.LogDebug("Adjust Event Tracking Failed : " + p0.Message);
        }

        public void OnFinishedEventTrackingSucceeded(Com.Adjust.Sdk.AdjustEventSuccess p0)
        {
            Kraken.Core.ErrorManagement.Logger.LogDebug("Adjust Event Tracking Success : " + p0.Message);
        }

        public void OnFinishedSessionTrackingFailed(Com.Adjust.Sdk.AdjustSessionFailure p0)
        {
            Kraken.Core.ErrorManagement.Logger.LogDebug("Adjust Session Tracking Failed : " + p0.Message);
        }

        public void OnFinishedSessionTrackingSucceeded(Com.Adjust.Sdk.AdjustSessionSuccess p0)
        {
            Kraken.Core.ErrorManagement.Logger.LogDebug("Adjust Session Tracking Success : " + p0.Message);
        }
    }

    /// <summary>
    /// Keeps CrossCurrentActivity pointing at the most recently created, started or resumed
    /// activity, and forwards activity pause and resume to Adjust.
    /// </summary>
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Lifecycle callbacks cover every activity in the process, not just MainActivity.
            RegisterActivityLifecycleCallbacks(this);
        }
        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
            // Called whenever any activity pauses, so Adjust sees each transition paired with the
            // resume below.
            Com.Adjust.Sdk.Adjust.OnPause();
        }

        public void OnActivityResumed(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
            Com.Adjust.Sdk.Adjust.OnResume();
        }
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
