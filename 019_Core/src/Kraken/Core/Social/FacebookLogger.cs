/*
 * Static logging entry points marked with the Preserve attribute. LogPurchase derives a price from
 * micro units, and any exception is reported through Logger as a warning followed by the error
 * itself.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Social
{
	[UsefulThings.PreserveAttribute(AllMembers = true)]
	public abstract class FacebookLogger : Object
	{
		[UsefulThings.PreserveAttribute]
		public static void LogEvent(string text)
		{
		}

		public static void LogFirstPurchase()
		{
		}

		public static void LogEvent(string name, Dictionary<string, string> values)
		{
		}

		[UsefulThings.PreserveAttribute]
		public static void LogPurchase(long microPrice, string currencyCode, int purchaseCount, bool logPrice = true)
		{
			try
			{
				// Micro units are divided by one million and rounded to two places, e.g. 4990000
				// becomes 4.99. When logPrice is false the price is 0.
				var price = logPrice ? Math.Round(microPrice / 1000000.0, 2) : 0;
			}
			catch (Exception ex)
			{
				Logger.Log(Logger.LogType.WARNING, "Facebook Logger Failure");
				Logger.Log(Logger.LogType.ERROR, ex);
			}
		}
	}
}
