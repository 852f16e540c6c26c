using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;

namespace Kraken.Android
{
	/// <summary>
	/// The activity an Android game derives from: it hosts the game view, creates the game it is handed
	/// and runs it on a thread of its own, and passes the touches on the game view to the engine's input.
	/// </summary>
	public abstract class KrakenActivity : Activity
	{
		#region Members

		private static KrakenActivity _Singleton;

		private readonly Type _GameType;
		private readonly bool _UseMainContentView;

		/// <summary>
		/// Set once the game has loaded its content: OnCreate returns then
		/// </summary>
		private readonly ManualResetEventSlim _GameLoaded = new ManualResetEventSlim();

		/// <summary>
		/// Set once the activity is resumed: the game goes on to its PostLoadContent then
		/// </summary>
		private readonly ManualResetEventSlim _Resumed = new ManualResetEventSlim();

		#endregion

		#region Constructor

		/// <summary>
		/// Creates the activity of a game
		/// </summary>
		/// <param name="gameType">The game to create and run, a GameCore with a public parameterless constructor</param>
		/// <param name="useMainContentView">True: the content view is the app's layout (GetMainContentView), the game view is put in its view GetMainContentViewId; false: the game view is the whole content view</param>
		protected KrakenActivity(Type gameType, bool useMainContentView)
		{
			_GameType = gameType;
			_UseMainContentView = useMainContentView;
			_Singleton = this;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The view the game is shown in; touches on it go to the engine's input
		/// </summary>
		public static View GameView { get; private set; }

		/// <summary>
		/// The activity of the running game
		/// </summary>
		public static KrakenActivity GetSingleton()
		{
			return _Singleton;
		}

		#endregion

		#region App Resources

		/// <summary>
		/// The layout resource of the app's content view
		/// </summary>
		public abstract int GetMainContentView();

		/// <summary>
		/// The id of the view in the app's layout that holds the game view
		/// </summary>
		public abstract int GetMainContentViewId();

		/// <summary>
		/// The app's layout resource for the game view; not read here (the game view is made by the activity)
		/// </summary>
		public abstract int GetGameContentView();

		/// <summary>
		/// The id of the splash image in the app's layout, hidden by the game once it draws
		/// </summary>
		public abstract int GetGameSplash();

		/// <summary>
		/// The app's icon resource; not read here (no notifications are shown)
		/// </summary>
		public abstract int GetGameIcon();

		/// <summary>
		/// The app's notification icon resource; not read here (no notifications are shown)
		/// </summary>
		public abstract int GetNotificationIcon();

		/// <summary>
		/// The intent action that starts the app from a notification; not read here (no notifications are shown)
		/// </summary>
		public abstract string GetActivityStartAction();

		/// <summary>
		/// The parts of the app's licence key; not read here (no licence check is made)
		/// </summary>
		public abstract string[] GetLicenseParts();

		/// <summary>
		/// The order of the licence key parts; not read here (no licence check is made)
		/// </summary>
		public abstract int[] GetLicenseOrder();

		/// <summary>
		/// The title of the prompt asking for a permission; not read here (no permission is asked for)
		/// </summary>
		protected abstract string GetPermissionTitle(string permission);

		/// <summary>
		/// The text of the prompt asking for a permission; not read here (no permission is asked for)
		/// </summary>
		protected abstract string GetPermissionDescription(string permission);

		#endregion

		#region Lifecycle

		/// <summary>
		/// Sets the content view with the game view in it, creates the game and starts it on its own thread,
		/// and returns once the game has loaded its content: the engine's events and the game's services exist then
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			GameView = new GameSurface(this);
			if (_UseMainContentView)
			{
				SetContentView(GetMainContentView());
				FindViewById<ViewGroup>(GetMainContentViewId()).AddView(GameView, 0);
			}
			else
			{
				SetContentView(GameView);
			}

			var game = (GameCore)Activator.CreateInstance(_GameType);
			new Thread(game.Run) { Name = "KrakenGame", IsBackground = true }.Start();

			_GameLoaded.Wait();
		}

		/// <summary>
		/// Lets the game go on past its loading: the app's OnCreate has run by now
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			_Resumed.Set();
		}

		/// <summary>
		/// Engine call on the game thread, once the game has loaded its content: lets OnCreate return and holds
		/// the game until the activity is resumed, so that the app's OnCreate has run before the game's PostLoadContent
		/// </summary>
		internal void OnGameLoaded()
		{
			_GameLoaded.Set();
			_Resumed.Wait();
		}

		#endregion

		#region Input

		/// <summary>
		/// Passes a touch on the game view to the engine's input
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			(InputManager.GetInputHandler() as AndroidInputHandler)?.OnTouch(e);
			return true;
		}

		/// <summary>
		/// The game view: nothing is drawn on it (the engine runs headless); the touches it gets go to the activity
		/// </summary>
		private sealed class GameSurface : View
		{
			internal GameSurface(Context context) : base(context)
			{
			}

			public override bool OnTouchEvent(MotionEvent e)
			{
				return ((Activity)Context).OnTouchEvent(e);
			}
		}

		#endregion
	}
}
