/*
 * Abstract base for a platform abstraction layer. Subclasses supply banking, game start and end,
 * sharing, web views and notifications, while the base holds shared state and common behaviour. It
 * tracks a blocked flag and raises OnPreBlock or OnPostUnblock only when that flag changes. It
 * also keeps a name-to-value settings dictionary; each SetSavedSetting call writes the whole
 * dictionary to user storage under "Settings", and LoadSettings reads it back. Fail logs a
 * critical message and disposes the game core, and rating prompt details must be set before the
 * game core finishes initialising.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using OpenTK;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Pal = Kraken.Core.Events.Defined.Pal;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Kraken.Core.Platform.Objects;
using Sbatman.Serialize;
using System.Linq;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Platform.Pals {
	public abstract class BasePal : Object {

		public enum PlatformPerformanceIndex {
			HIGH,
			MEDIUM,
			LOW
		}

		public enum GameMode {
			NORMAL,
			DEMO
		}

		/// <summary>
		/// Monitor lock taken by IsBlocked around its read of _IsBlocked.
		/// </summary>
		protected readonly object _LockingObject = new object();

		#region Protected Vars

		protected readonly string _LogPrefixText;
		protected readonly string _PalName;

		/// <summary>
		/// Starts at MEDIUM until a subclass changes it or ForcePlatformIndex overrides it.
		/// </summary>
		protected PlatformPerformanceIndex _PerformanceIndex = PlatformPerformanceIndex.MEDIUM;

		/// <summary>
		/// The cached bank values start at zero; _CurrentGambleStake is also zero, as the struct
		/// default.
		/// </summary>
		protected Currency _LastCreditBank = (Currency)0;
		protected Currency _LastGambleBank = ( Currency )0;
		protected Currency _LastWinningsBank = ( Currency )0;
		protected Currency _CurrentGambleStake;

		protected bool _InGame;
		protected bool _PlatformInformedGameLoaded;
		protected GameMode _CurrentGameMode;
		protected bool _IsBlocked;
		private bool _PlatformExitRequested;

		/// <summary>
		/// Taken as a write lock by Dispose and GameLoadComplete; SupportsRecursion lets a thread
		/// that already holds it enter again without an exception.
		/// </summary>
		protected ReaderWriterLockSlim _Lock = new ReaderWriterLockSlim( LockRecursionPolicy.SupportsRecursion );

		protected TimeSpan _LastCreditBankCheck;
		protected TimeSpan _LastGambleBankCheck;
		protected TimeSpan _LastWinningsBankCheck;
		/// <summary>
		/// TimeSpan(0, 0, 0, 1) takes days, hours, minutes and seconds, so each maximum check
		/// interval starts at one second.
		/// </summary>
		protected TimeSpan _MaxCreditBankCheckInterval = new TimeSpan( 0, 0, 0, 1 );
		protected TimeSpan _MaxGambleBankCheckInterval = new TimeSpan( 0, 0, 0, 1 );
		protected TimeSpan _MaxWinningsBankCheckInterval = new TimeSpan( 0, 0, 0, 1 );

		/// <summary>
		/// Values are boxed as int, float, double, bool, string or long, the types the
		/// SetSavedSetting overloads accept and SaveSettings knows how to write.
		/// </summary>
		protected Dictionary<string, object> _SavedSettings = new Dictionary<string, object>();
		#endregion

		#region Externally_Accessible_Vars

		/// <summary>
		/// Readable by anyone, but only code in this assembly can set it.
		/// </summary>
		public bool PlatformExitRequested {
			get {
				return _PlatformExitRequested;
			}

			internal set {
				_PlatformExitRequested = value;
			}
		}

		public bool PlatformInformedGameLoaded {
			get {
				return _PlatformInformedGameLoaded;
			}

			set {
				_PlatformInformedGameLoaded = value;
			}
		}

		public GameMode CurrentGameMode {
			get {
				return _CurrentGameMode;
			}
		}

		public PlatformPerformanceIndex PerformanceIndex {
			get {
				return _PerformanceIndex;
			}
		}

		/// <summary>
		/// Empty hook that subclasses may override.
		/// </summary>
		internal virtual void PreLoop() {

		}

		public void ForcePlatformIndex( PlatformPerformanceIndex index ) {
			_PerformanceIndex = index;
		}

		#endregion

		/// <summary>
		/// The log prefix is "Pal-" plus the name, so a pal named "Test" logs as "Pal-Test".
		/// </summary>
		public BasePal( string palName ) {
			_PalName = palName;
			_LogPrefixText = "Pal-" + _PalName;
		}
		
		public abstract void Update(TimeSpan updateTime);
		public abstract void Initialise();
		public abstract void Uninitialise();
		public abstract void StartGame();
		public abstract void EndGame(Action onComplete, string gameLog = null);
		public abstract string GetLoggingDirectory();
		public abstract List<Vector2> GetScreenResolutions();
		/// <summary>
		/// force defaults to true for each bank getter.
		/// </summary>
		public abstract Currency GetCreditBank(bool force = true);
		public abstract Currency GetWinningsBank(bool force = true);
		public abstract Currency GetGambleBank(bool force = true);
		public abstract Currency GetGambleStake(bool force = true);
		public abstract void GambleBankStake( Currency stakeamount, bool synchronous = true );
		public abstract void GambleBankWin( Currency winamount, bool synchronous = true );
		public abstract bool NormalBankStake( Currency stakeamount, bool synchronous = true );
		public abstract void NormalBankWin( Currency winamount, bool synchronous = true );
		public abstract void OpenUrlInExternalBrowser(Uri address);
		public abstract void SendTweet(string message , Action<bool> completeAction );
		public abstract void PostToFacebook( string message, Action<bool> completeAction );
		public abstract void ShareToWhatsapp( string message, Action<bool> completeAction );
		public abstract void SendEmail( string message, string subject, Action<bool> completeAction, string toAddress = null );
		public abstract EmbeddedWebView CreateAnEmbeddedWebView( Uri url , Rect initalPosition );
		public abstract Currency GetMaxWin();
		public abstract NotificationHandler GetNotificationHandler();

		public virtual bool IsBlocked() {
			lock (_LockingObject) {
				return _IsBlocked;
			}
		}

		/// <summary>
		/// Events fire only on a change: false to true raises OnPreBlock and true to false raises
		/// OnPostUnblock, and setting the current state again raises nothing. The flag is stored
		/// before either event is triggered, so handlers calling IsBlocked already see the new
		/// state.
		/// </summary>
		public virtual void SetBlocked( bool newState ) {
			var prevState = _IsBlocked;
			_IsBlocked = newState;

			// The single & gives the same result as && for two bools; it only skips
			// short-circuiting.
			if (!prevState & newState) {
				Logger.Log( Logger.LogType.DEBUG, $"Triggering block event " );

				EventsService.TriggerEvent( Pal.OnPreBlock, null );

				Logger.Log( Logger.LogType.DEBUG, $"Preblock Event Complete" );
			}

			if (prevState && !newState) {


				Logger.Log( Logger.LogType.DEBUG, $"Triggering Unblock event " );
				EventsService.TriggerEvent( Pal.OnPostUnblock, null );
			}
		}

		/// <summary>
		/// Disposes the whole GameCore instance after logging, so callers should expect the game to
		/// stop working after this call.
		/// </summary>
		public virtual void Fail( string reason ) {

			Logger.Log( Logger.LogType.CRITICAL, _LogPrefixText + " Pal Failure, because :" + reason );

			//Force the game to be "airlocked"
			GameCore.GetInstance().Dispose();
		}

		public override string ToString() {
			return _PalName;
		}

		public virtual bool IsInGame() {
			return _InGame;
		}

		/// <summary>
		/// Each overload adds or replaces the entry and then rewrites all settings to storage.
		/// Storing a name again with another type replaces both the value and its type.
		/// </summary>
		public virtual void SetSavedSetting( string name, double value ) {
			if ( _SavedSettings.ContainsKey( name ) ) {
				_SavedSettings[ name ] = value;
			} else {
				_SavedSettings.Add( name, value ); 
			}
			SaveSettings();
		}

		public virtual void SetSavedSetting(string name, float value)
		{
			if (_SavedSettings.ContainsKey(name))
			{
				_SavedSettings[name] = value;
			}
			else {
				_SavedSettings.Add(name, value);
			}
			SaveSettings();
		}

		public virtual void SetSavedSetting( string name, int value ) {
			if ( _SavedSettings.ContainsKey( name ) ) {
				_SavedSettings[name] = value;
			}
			else {
				_SavedSettings.Add( name, value );
			}
			SaveSettings();
		}

		public virtual void SetSavedSetting(string name, bool value)
		{
			if (_SavedSettings.ContainsKey(name))
			{
				_SavedSettings[name] = value;
			}
			else {
				_SavedSettings.Add(name, value);
			}
			SaveSettings();
		}

		public virtual void SetSavedSetting( string name, string value ) {
			if ( _SavedSettings.ContainsKey( name ) ) {
				_SavedSettings[ name ] = value;
			} else {
				_SavedSettings.Add( name, value );
			}
			SaveSettings();
		}

		public virtual void SetSavedSetting(string name, long value)
		{
			if (_SavedSettings.ContainsKey(name))
			{
				_SavedSettings[name] = value;
			}
			else {
				_SavedSettings.Add(name, value);
			}
			SaveSettings();
		}

		/// <summary>
		/// Returns the boxed value or null for an unknown name; callers must cast to the stored
		/// type.
		/// </summary>
		public virtual object GetSavedSetting( string name ) {
			return _SavedSettings.ContainsKey( name ) ? _SavedSettings[name] : null;
		}

		/// <summary>
		/// Writes the entry count, then each key followed by its value, into one packet. Each boxed
		/// value matches exactly one of the type checks.
		/// </summary>
		protected virtual void SaveSettings() {
			byte[] data;
			using ( var pack = new Packet( 0x381B, 128 ) ) {
					pack.Add( _SavedSettings.Count );
					foreach (var keyValuePair in _SavedSettings) {
						pack.Add( keyValuePair.Key );
						if ( keyValuePair.Value is int) {
							pack.Add( ( int ) keyValuePair.Value );
						}
						if ( keyValuePair.Value is float ) {
							pack.Add( ( float ) keyValuePair.Value );
						}
						if ( keyValuePair.Value is double ) {
							pack.Add( ( double ) keyValuePair.Value );
						}
						if ( keyValuePair.Value is bool ) {
							pack.Add( ( bool ) keyValuePair.Value );
						}
						if ( keyValuePair.Value is string ) {
							pack.Add( ( string ) keyValuePair.Value );
						}
						if ( keyValuePair.Value is long ) {
							pack.Add( ( long ) keyValuePair.Value );
						}
				}
				data = pack.ToByteArray();
			}

			// The four-byte length goes at position 0 and the packet bytes from position 4, the
			// positions LoadSettings reads from.
			SystemTypes.IOInstance.SaveToUserStorage( "Settings", BitConverter.GetBytes( data.Length ), 0, false );
			SystemTypes.IOInstance.SaveToUserStorage( "Settings", data, 4, false );
		}

		/// <summary>
		/// Reverses SaveSettings and adds each stored pair to the dictionary. It returns quietly
		/// when nothing has been saved, and it logs any exception instead of rethrowing.
		/// </summary>
		protected virtual void LoadSettings() {
			try {
					var lengthData = SystemTypes.IOInstance.ReadFromUserStorage( "Settings", 0, 4, false );

					if ( lengthData == null ) {
						return;
					}

					// Reads the length in the same byte order that BitConverter.GetBytes used when
					// saving.
					var length = BitConverter.ToInt32( lengthData, 0 );
					var data = SystemTypes.IOInstance.ReadFromUserStorage("Settings", 4, length, false);

					if ( data == null || data.Length == 0 ) {
						return;
					}

					using ( var pack = Packet.FromByteArray( ref data ) ) {
						var objects = pack.GetObjects();
						var count = ( int ) objects[ 0 ];
						for ( var i = 0; i < count; i++ ) {
							// objects[0] holds the count and the pairs follow, so two settings
							// give [2, k1, v1, k2, v2], and i = 1 reads indices 3 and 4. Add
							// throws on a name already in the dictionary; the catch then logs and
							// skips the remaining entries, while earlier ones stay.
							_SavedSettings.Add( (string)objects[ i * 2 + 1 ], (object)objects[ i * 2 + 2 ] );
						}
			}
			} catch (Exception) {
				Logger.Log( Logger.LogType.ERROR, "Failed to load settings" );
			}
		}

		/// <summary>
		/// Sets the disposed flag under the write lock so it does not change while another thread
		/// holds the lock.
		/// </summary>
		public override void Dispose() {
			_Lock.EnterWriteLock();
			_Disposed = true;
			_Lock.ExitWriteLock();
		}

		public virtual void GameLoadComplete() {
			_Lock.EnterWriteLock();
			_PlatformInformedGameLoaded = true;
			_Lock.ExitWriteLock();
		}

		/// <summary>
		/// Throws InvalidOperationException once GameCore.IsInit() is true, so it must be called
		/// before initialisation completes; it stores the values in the three internal fields
		/// below.
		/// </summary>
		public virtual void SetAppRateInfo(int appID, string gameName, string message) {
			if ( GameCore.IsInit() ) {
				throw new InvalidOperationException( "SetRatePromptText should be called in the constructor of the game or a method called before init completes" );
			}
			RateApplicationName = gameName;
			RateApplicationMessage = message;
			RateApplicationID = appID;
		}

		internal string RateApplicationName;
		internal int RateApplicationID;
		internal string RateApplicationMessage;

	}
}
