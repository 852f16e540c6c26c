/*
 * Forwards player events to Adjust as tracked events, with event names read from the
 * AdjustEventKey resources. Process switches on the event type. Most types send one event.
 * Purchases go through SendPurchaseEvent, which works out revenue from the localised price text.
 * Key claims send one event per claimed key. Any other event type is ignored.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Com.Adjust.Sdk;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;

namespace AdjustAnalytics.Android
{
	public class AdjustServiceAndroid : IPlayerEventHandler
	{
		public void Process(PlayerEvent eventData) 
		{
			switch (eventData.EventType)
			{
				case PlayerEvent.Type.GAME_LAUNCH:
					Adjust.TrackEvent(new AdjustEvent(AdjustEventKey.Game_Started));
					break;
				
				case PlayerEvent.Type.FREE_CREDIT_CLAIMED:
					Adjust.TrackEvent(new AdjustEvent(AdjustEventKey.Free_Credit_Claimed));
					break;
				
				case PlayerEvent.Type.FIRST_PURCHASE:
					Adjust.TrackEvent(new AdjustEvent(AdjustEventKey.First_Purchase));
					break;
				
				case PlayerEvent.Type.PURCHASE_SUCCESS:
					var purchase = (CALLANIX.Modules.Store.Data.PurchaseCompletionData) eventData.Data;
					if (purchase != null) SendPurchaseEvent(purchase);
					break;
				
				case PlayerEvent.Type.TICKET_CLAIMED:
					Adjust.TrackEvent(new AdjustEvent(AdjustEventKey.Ticket_Claimed));
					break;
				
				case PlayerEvent.Type.KEY_CLAIMED:
					var trackEvent = new AdjustEvent(AdjustEventKey.Key_Claimed);
					// Data's text must parse as an int, or nothing is tracked; zero or a negative
					// count also sends nothing.
					if (int.TryParse(eventData.Data.ToString(), out var amountOfEvents))
					{
						for (var i = 0; i < amountOfEvents; i++)
						{
							Adjust.TrackEvent(trackEvent);
						}
					}
					break;
			}
		}  
        
		private void SendPurchaseEvent(CALLANIX.Modules.Store.Data.PurchaseCompletionData purchase)
		{
			var trackEvent = new AdjustEvent(AdjustEventKey.Purchase);

			var localisedCurrencyPrice = purchase.LocalisedPrice;
			// Removes every character except digits, commas, dots and spaces, and drops each space
			// that is followed by another space, so "€1.234,56" becomes "1.234,56".
			const string pattern = @"[ ](?=[ ])|[^,.0-9 ]+";
			var replacement = "";
			var options = RegexOptions.Multiline;

			var sanitisedPrice = new Regex(pattern, options).Replace(localisedCurrencyPrice, replacement);
			// Tries the current culture first and then the invariant one. If all three parses
			// fail, parsedPrice is left at 0, so the revenue is sent as 0.
			if (!double.TryParse(
				sanitisedPrice,
				NumberStyles.Float,
				CultureInfo.CurrentCulture,
				out var parsedPrice
			) && !double.TryParse(sanitisedPrice, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedPrice))
			{
				double.TryParse(sanitisedPrice, NumberStyles.Number, CultureInfo.CurrentCulture, out parsedPrice);
			}
					
			trackEvent.SetRevenue(parsedPrice,  purchase.CurrencyCode);
					
			trackEvent.SetOrderId(purchase.PurchaseToken);
					
			Adjust.TrackEvent(trackEvent);
		}
	}
}
