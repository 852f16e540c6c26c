namespace Kraken.Core.Events
{
	/// <summary>
	/// Shared event handles for engine subsystems, grouped by area. Most names follow
	/// System-&lt;Area&gt;-&lt;Event&gt;.
	/// </summary>
	public static class Defined
	{
		#region Graphics Manager

        /// <summary>
        /// Events raised by the graphics manager.
        /// </summary>
        public static class Graphics
        {
            #region Static Events

            /// <summary>
            /// Fired Once the window has been created
            /// </summary>
            public static readonly EventHandle WindowCreated = new EventHandle("System-Graphics-WindowCreated");

            /// <summary>
            /// Fired once the Graphics manager has been Initialised
            /// </summary>
            public static readonly EventHandle OnGraphicsManagerInitialised =
                new EventHandle("System-Graphics-OnGraphicsManagerInitialised");

            /// <summary>
            /// Raised when the window canvas offset changes.
            /// </summary>
            public static readonly EventHandle WindowCanvasOffsetChanged =
                new EventHandle("System-Graphics-WindowCanvasOffsetChanged");

            /// <summary>
            /// Raised when the viewport changes.
            /// </summary>
            public static readonly EventHandle ViewPortChanged = new EventHandle("System-Graphics-ViewPortChanged");
            #endregion
		}

	#endregion

        #region Audio Manager

        /// <summary>
        /// Events raised by the audio manager.
        /// </summary>
        public static class Audio
        {
		    #region Static events
            /// <summary>
            /// Raised when the volume control changes.
            /// </summary>
            public static readonly EventHandle VolumeControlOnChange =
                new EventHandle("System-Audio-VolumeControlOnChange");
            /// <summary>
            /// Raised when the ringer state changes.
            /// </summary>
            public static readonly EventHandle RingerOnChange = new EventHandle("System-Audio-RingerOnChange");
            #endregion
        } //End Static Class

        #endregion

        #region Input Manager

        /// <summary>
        /// Events raised by the input manager. The button events below fire once per button per
        /// frame, unlike the single mouse and key events.
        /// </summary>
        public static class Input
        {
            #region Static Events

            /// <summary>
            /// Fired once the mouse has been pressed
            /// </summary>
            public static readonly EventHandle MousePressed = new EventHandle("System-Input-MousePressed");

            /// <summary>
            /// Fired once the mouse has been released
            /// </summary>
            public static readonly EventHandle MouseReleased = new EventHandle("System-Input-MouseReleased");

            /// <summary>
            /// Fired once the mouse has been moved
            /// </summary>
            public static readonly EventHandle MouseMoved = new EventHandle("System-Input-MouseMoved");

            /// <summary>
            /// Fired once a key has been pressed
            /// </summary>
            public static readonly EventHandle KeyPressed = new EventHandle("System-Input-KeyPressed");

            /// <summary>
            /// Fired once a key has been released
            /// </summary>
            public static readonly EventHandle KeyReleased = new EventHandle("System-Input-KeyReleased");

            /// <summary>
            /// Fired Every Frame for each button pressed this frame.
            /// </summary>
            public static EventHandle ButtonPressed = new EventHandle("System-Input-Button_Pressed");

            /// <summary>
            /// Fired Every Frame for each button released this frame.
            /// </summary>
            public static EventHandle ButtonReleased = new EventHandle("System-Input-Button_Released");
            
            /// <summary>
            /// Fired when the native inpute button map is changed.
            /// </summary>
            public static EventHandle OnNativeButtonMapChanged = new EventHandle("System-Input-OnNativeButtonMapChanged");
            #endregion

            #region Mobile Static Events

            /// <summary>
            /// Input events that only mobile platforms raise. The gravity sensor name has no Mobile
            /// segment, unlike the others here.
            /// </summary>
            public static class Mobile
            {
                /// <summary>
                /// Fired once the mobile gravity sensor has changed
                /// </summary>
                public static readonly EventHandle GravitySensorChange =
                    new EventHandle("System-Input-GravitySensorChange");
                /// <summary>
                /// Fired once the mobile back button is pressed.
                /// </summary>
                public static readonly EventHandle AndroidBackPressed =
                    new EventHandle("System-Input-Mobile-AndroidBackPressed");
                /// <summary>
                /// Fired once the mobile gets a Key down signal
                /// </summary>
                public static readonly EventHandle OnMobileKeyPressed =
                    new EventHandle("System-Input-Mobile-OnMobileKeyPressed");
                /// <summary>
                /// Fired once the mobile gets a Key up signal
                /// </summary>
                public static readonly EventHandle OnMobileKeyReleased =
                    new EventHandle("System-Input-Mobile-OnMobileKeyReleased");
                #endregion
            } //End Mobile
        } //End Input Class
        #endregion

        #region IAP Service

        /// <summary>
        /// Events for in-app purchases.
        /// </summary>
        public static class IAP
        {
            #region Android Events
            /// <summary>
            /// Raised for a purchase on Android.
            /// </summary>
            public static readonly EventHandle OnAndroidPurchase = new EventHandle("System-IAP-OnAndroidPurchase");
            #endregion
		} //End IAP Class

		#endregion

        #region Pal Manager

        /// <summary>
        /// Events raised by the Pal manager.
        /// </summary>
        public static class Pal
        {
            #region Pal State Static Events

            /// <summary>
            /// Raised when the credit value changes.
            /// </summary>
            public static readonly EventHandle OnCreditChange = new EventHandle("System-Pal-OnCreditChange");
            /// <summary>
            /// Raised when the winnings value changes.
            /// </summary>
            public static readonly EventHandle OnWinningsChange = new EventHandle("System-Pal-OnWinningsChange");
            /// <summary>
            /// Raised before the Pal blocks.
            /// </summary>
            public static readonly EventHandle OnPreBlock = new EventHandle("System-Pal-OnPreBlock");
            /// <summary>
            /// Raised after the Pal unblocks.
            /// </summary>
            public static readonly EventHandle OnPostUnblock = new EventHandle("System-Pal-OnPostUnblock");
            /// <summary>
            /// Raised when the application loses focus.
            /// </summary>
            public static readonly EventHandle OnLostFocus = new EventHandle("System-Pal-OnLostFocus");
            /// <summary>
            /// Raised when the application regains focus.
            /// </summary>
            public static readonly EventHandle OnGainFocus = new EventHandle("System-Pal-OnGainFocus");

            /// <summary>
            /// Start and end of a game each have a Begin and an End event, giving four points to
            /// hook into.
            /// </summary>
            public static readonly EventHandle OnStartGameBegin = new EventHandle("System-Pal-OnStartGameBegin");
            public static readonly EventHandle OnStartGameEnd = new EventHandle("System-Pal-OnStartGameEnd");
            public static readonly EventHandle OnEndGameBegin = new EventHandle("System-Pal-OnEndGameBegin");
            public static readonly EventHandle OnEndGameEnd = new EventHandle("System-Pal-OnEndGameEnd");

            /// <summary>
            /// Raised for an app rating request.
            /// </summary>
            public static readonly EventHandle OnAppRate = new EventHandle("System-Pal-OnAppRate");

            #endregion
		}

		#endregion

        #region GameCore

        /// <summary>
        /// Events tied to the game core lifecycle.
        /// </summary>
        public static class GameCore
        {
		    #region Static Events
		    /// <summary>
		    /// Raised before the first frame is drawn.
		    /// </summary>
		    public static readonly EventHandle PreFirstFrameDraw = new EventHandle("System-GameCore-PreFirstFrameDraw");
		    /// <summary>
		    /// Raised when the game exits.
		    /// </summary>
		    public static readonly EventHandle OnExit = new EventHandle("System-GameCore-OnExit");

		    #endregion
		}

		#endregion

        #region Ogapi Service

        /// <summary>
        /// Events for the CTI and WTI sequences. Each has a Triggered and a Complete event.
        /// </summary>
        public static class Ogapi
        {
            #region Events
            /// <summary>
            /// Fired once the CTI has finished playing and animating
            /// </summary>
            public static readonly EventHandle CtiTriggered = new EventHandle("System-Ogapi-CtiTriggered");
            /// <summary>
            /// Fired once the CTI has completed
            /// </summary>
            public static readonly EventHandle CtiComplete = new EventHandle("System-Ogapi-CtiComplete");
            /// <summary>
            /// Fired once the WTI has started to show on screen
            /// </summary>
            public static readonly EventHandle WtiTriggered = new EventHandle("System-Ogapi-WtiTriggered");
            /// <summary>
            /// Fired once the WTI has completed
            /// </summary>
            public static readonly EventHandle WtiComplete = new EventHandle("System-Ogapi-WtiComplete");

            #endregion
		} //End Class
		#endregion
		
		#region Social

		/// <summary>
		/// Events raised by the social service.
		/// </summary>
		public static class Social
		{
		#region Static Events

		#region Achievements

		/// <summary>
		/// Fires when the service awards the player with an achievement
		/// </summary>
		public static readonly EventHandle AchievementAwarded = new EventHandle("System-Social-AchievementAwarded");

		#endregion

		#region Logging In/Out

		/// <summary>
		/// Fires when the service sign in is successful, provides true or false for if it is silent or not.
		/// </summary>
		public static readonly EventHandle SignInSucceeded = new EventHandle("System-Social-SignInSucceeded");

		/// <summary>
		/// Fires when the sign in is failed.
		/// </summary>
		public static readonly EventHandle SignInFailed = new EventHandle("System-Social-SignInFailed");

		#endregion

		#endregion
		}

		#endregion
		
		#region iPub2

		/// <summary>
		/// Events for iPub2. The history and payout names use the System-Pal-Sgi prefix, while the
		/// error names use System-iPub.
		/// </summary>
		public static class Ipub2
		{
		#region PalIpub2 Static Events

		/// <summary>
		/// Fires when the player puts in credits of puts out credits
		/// </summary>
		public static readonly EventHandle HistoryChanged = new EventHandle("System-Pal-Sgi-HistoryChange");
		/// <summary>
		/// Fires when a error popup appears
		/// </summary>
		public static readonly EventHandle ErrorTriggered = new EventHandle("System-iPub-Error-Triggered");
		/// <summary>
		/// Fires when an error popup goes away
		/// </summary>
		public static readonly EventHandle ErrorRemoved = new EventHandle("System-iPub-Error-Removed");
		/// <summary>
		/// Payout Begins
		/// </summary>
		public static readonly EventHandle PayoutBegin = new EventHandle("System-Pal-Sgi-Payout-Begin");
		/// <summary>
		/// Payout Ends
		/// </summary>
		public static readonly EventHandle PayoutEnd = new EventHandle("System-Pal-Sgi-Payout-End");
			#endregion
		}
		#endregion

        #region GameLogic
        /// <summary>
        /// Events raised by the game logic.
        /// </summary>
        public static class GameLogic
        {
            #region Conductor
            /// <summary>
            /// Events for game state changes.
            /// </summary>
            public static class GameState
            {
                /// <summary>
                /// StateBegin and StateEnd mark the two ends of a game state.
                /// </summary>
                public static readonly EventHandle StateBegin = new EventHandle("System-GameLogic-GameState-StateBegin");
                public static readonly EventHandle StateEnd = new EventHandle("System-GameLogic-GameState-StateEnd");
            }
            #endregion
        }
        #endregion
    } //End Defined Class
} //End Namespace
