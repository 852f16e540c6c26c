/*
 * Abstract contract for an analytics back end; AnalyticsManager creates the subclass named by
 * SystemTypes.AnalyticsHandler through reflection and forwards sessions, events, game states,
 * errors and purchases to it.
 */
using System;
using System.Collections.Generic;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Platform.Analytics {
	[Preserve( AllMembers = true )]
	internal abstract class AnalyticsHandler {

		internal abstract void StartSession( string userID );
		internal abstract void LogEvent( string eventName, IEnumerable<Tuple<string, string>> parameters );
		internal abstract void SetGameState( string stateName );
		internal abstract void LogError( Exception exception );
		internal abstract void LogError( string error );
		internal abstract void LogPurchase( string currencyCode, long microsPrice, string name, string productID );

	}
}
