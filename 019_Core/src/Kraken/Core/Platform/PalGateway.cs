/*
 * Startup entry point that registers ten engine-type platform events with EventsService. It then
 * creates the platform abstraction layer from the type in SystemTypes.Pal and exposes it as
 * ActivePal.
 */
using Kraken.Core.Events;
using Kraken.Core.Events;
using Pal = Kraken.Core.Events.Defined.Pal;
using Kraken.Core.Platform.Pals;

namespace Kraken.Core.Platform {
	public static class PalGateway {

		public static BasePal ActivePal { get; private set; }

		/// <summary>
		/// Defines the platform events and creates the active platform abstraction layer
		/// </summary>
		public static void SetPal() {

			// Defining the events first means they exist before any pal code runs;
			// BasePal.SetBlocked, for example, triggers OnPreBlock and OnPostUnblock.
			EventsService.DefineEvent( Pal.OnCreditChange, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnWinningsChange, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnPreBlock, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnPostUnblock, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnStartGameBegin, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnStartGameEnd, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnEndGameBegin, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnEndGameEnd, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnGainFocus, EventsService.EventType.ENGINE );
			EventsService.DefineEvent( Pal.OnLostFocus, EventsService.EventType.ENGINE );

			// A later call replaces ActivePal; the previous instance is not disposed here.
			ActivePal = ( BasePal )System.Activator.CreateInstance( SystemTypes.Pal );
		}

	}
}
