using System;
using System.Collections.Generic;
using Android.Content;
using Kraken.Core;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Objects;
using Kraken.Core.Platform.Pals;
using OpenTK;

namespace Kraken.Android
{
	/// <summary>
	/// The platform layer of a free-to-play Android app: the player's credit lives on the game server,
	/// so the platform keeps no bank; sharing and mail go through the app's own services
	/// </summary>
	internal sealed class AndroidPal : BasePal
	{
		#region Constructor

		public AndroidPal() : base("Android")
		{
		}

		#endregion

		#region Lifecycle

		public override void Initialise()
		{
			LoadSettings();
		}

		public override void Uninitialise()
		{
		}

		public override void Update(TimeSpan updateTime)
		{
		}

		/// <summary>
		/// Tells the activity the game has loaded, and waits until the activity is resumed
		/// </summary>
		public override void GameLoadComplete()
		{
			base.GameLoadComplete();
			KrakenActivity.GetSingleton().OnGameLoaded();
		}

		#endregion

		#region Device

		public override string GetLoggingDirectory()
		{
			return KrakenActivity.GetSingleton().FilesDir.AbsolutePath + "/";
		}

		/// <summary>
		/// The device's screen, in pixels
		/// </summary>
		public override List<Vector2> GetScreenResolutions()
		{
			var metrics = KrakenActivity.GetSingleton().Resources.DisplayMetrics;
			return new List<Vector2> { new Vector2(metrics.WidthPixels, metrics.HeightPixels) };
		}

		public override void OpenUrlInExternalBrowser(Uri address)
		{
			KrakenActivity.GetSingleton().StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(address.OriginalString)));
		}

		#endregion

		#region Games

		public override void StartGame()
		{
			_InGame = true;
		}

		public override void EndGame(Action onComplete, string gameLog = null)
		{
			_InGame = false;
			onComplete?.Invoke();
		}

		#endregion

		#region Banks

		//The credit lives on the game server: the platform's banks stay empty and take no stakes

		public override Currency GetCreditBank(bool force = true)
		{
			return _LastCreditBank;
		}

		public override Currency GetWinningsBank(bool force = true)
		{
			return _LastWinningsBank;
		}

		public override Currency GetGambleBank(bool force = true)
		{
			return _LastGambleBank;
		}

		public override Currency GetGambleStake(bool force = true)
		{
			return _CurrentGambleStake;
		}

		public override void GambleBankStake(Currency stakeamount, bool synchronous = true)
		{
		}

		public override void GambleBankWin(Currency winamount, bool synchronous = true)
		{
		}

		public override bool NormalBankStake(Currency stakeamount, bool synchronous = true)
		{
			return false;
		}

		public override void NormalBankWin(Currency winamount, bool synchronous = true)
		{
		}

		/// <summary>
		/// The platform caps no win: the game server decides them
		/// </summary>
		public override Currency GetMaxWin()
		{
			return (Currency)long.MaxValue;
		}

		#endregion

		#region Not Offered By The Platform

		//The app shares, mails and shows web pages through its own services

		public override void SendTweet(string message, Action<bool> completeAction)
		{
			completeAction?.Invoke(false);
		}

		public override void PostToFacebook(string message, Action<bool> completeAction)
		{
			completeAction?.Invoke(false);
		}

		public override void ShareToWhatsapp(string message, Action<bool> completeAction)
		{
			completeAction?.Invoke(false);
		}

		public override void SendEmail(string message, string subject, Action<bool> completeAction, string toAddress = null)
		{
			completeAction?.Invoke(false);
		}

		public override EmbeddedWebView CreateAnEmbeddedWebView(Uri url, Rect initalPosition)
		{
			return null;
		}

		public override NotificationHandler GetNotificationHandler()
		{
			return null;
		}

		#endregion
	}
}
