using System;
using System.Collections.Generic;
using Kraken.Core.ErrorManagement;
using Plugin.InAppBilling.Abstractions;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Platform.Analytics {
	/// <summary>
	/// Static front for the analytics handler. Every call does nothing until StaticInit has created
	/// a handler, and all but StartSession also do nothing until a session has started. Handler
	/// exceptions are logged, except in LogError, where they are swallowed.
	/// </summary>
	[Preserve( AllMembers = true )]
	public static class AnalyticsManager {

		private static AnalyticsHandler _AnalyticsHandler;
		private static string _CurrentState;

		private static bool _SessionStarted = false;

		public static void StartSession(string userID = null) {
			if ( _AnalyticsHandler == null ) {
				return;
			}
			try {
				_AnalyticsHandler.StartSession( userID );
				// Set only after the handler returns. A start that throws keeps every later call
				// blocked.
				_SessionStarted = true;
			} catch ( Exception e ) {
				Logger.Log( Logger.LogType.ERROR, e );
			}
		}

		public static bool HasSessionStarted() {
			return _AnalyticsHandler != null && _SessionStarted;
		}

		public static void LogEvent( string eventName, IEnumerable<Tuple<string, string>> parameters ) {
			if ( _AnalyticsHandler == null ) {
				return;
			}
			if ( !_SessionStarted ) {
				//Don't allow events to be sent while analytics is disabled
				return;
			}
			try {
				_AnalyticsHandler.LogEvent( eventName, parameters );
			} catch ( Exception e ) {
				Logger.Log( Logger.LogType.ERROR, e );
			}
		}

		internal static void StaticInit() {
			if ( SystemTypes.AnalyticsHandler == null ) {
				//If null don't attempt to initialise it
				return;
			}
			if ( _AnalyticsHandler == null ) {
				// Created once, and later calls keep the existing handler.
				_AnalyticsHandler = (AnalyticsHandler)Activator.CreateInstance( SystemTypes.AnalyticsHandler );
			}
		}

		public static void SetGameState( string stateName ) {
			if ( _AnalyticsHandler == null ) {
				return;
			}
			if ( !_SessionStarted ) {
				//Don't allow events to be sent while analytics is disabled
				return;
			}
			try {
				_AnalyticsHandler.SetGameState( stateName );
				// Updated only after the handler accepts the state. GetGameState therefore returns
				// the last state that was passed through, or null before any.
				_CurrentState = stateName;
			} catch ( Exception e ) {
				Logger.Log( Logger.LogType.ERROR, e );
			}
		}

		public static string GetGameState() {
			return _CurrentState;
		}

		internal static void LogError( Exception exception ) {
			if ( _AnalyticsHandler == null ) {
				return;
			}
			if ( !_SessionStarted ) {
				//Don't allow events to be sent while analytics is disabled
				return;
			}
			try {
				_AnalyticsHandler.LogError( exception );
			} catch ( Exception ) {
				//Do nothing
			}
		}

		internal static void LogError( string error ) {
			if ( _AnalyticsHandler == null ) {
				return;
			}
			if ( !_SessionStarted ) {
				//Don't allow events to be sent while analytics is disabled
				return;
			}
			try {
				_AnalyticsHandler.LogError( error );
			} catch ( Exception ) {
				//Do nothing
			}
		}

		internal static void LogPurchase( InAppBillingProduct p ) {
			if ( _AnalyticsHandler == null ) {
				return;
			}
			if ( !_SessionStarted ) {
				//Don't allow events to be sent while analytics is disabled
				return;
			}
			try {
				// MicrosPrice is the price in millionths of the currency unit, e.g. 0.99 is
				// 990000.
				_AnalyticsHandler.LogPurchase( p.CurrencyCode, p.MicrosPrice, p.Name, p.ProductId );
			} catch (Exception e) {
				Logger.Log( Logger.LogType.ERROR, e );
			}
		}
	}
}
