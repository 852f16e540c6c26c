/*
 * Decides when to ask the player to rate the app, keeping remaining launches, remaining events, a
 * start date and an enabled flag in DataManager so progress survives restarts. Init must run
 * before the other methods, since it loads these values or seeds them from RatingSettings.
 * IncrementLaunches and IncrementEvents lower and save a counter, then CheckAppRating shows a
 * three-button dialog once enough days have passed and both counters are used up. Rate opens the
 * store page and turns prompting off, Later restarts the countdown, and No restarts it and turns
 * prompting off.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Kraken.Android;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Rating;

namespace LobbyAndroid.Source.Services
{
    /// <summary>
    /// Android implementation of the RateBox - performs the prompts to rate the app as required.
    /// </summary>
    public class AndroidRatingService : Core.Interfaces.Platform.Services.IRatingService
    {
        const string DATA_LAUNCHES = "RateLaunchesLeft";
        const string DATA_EVENTS = "RateEventsLeft";
        const string DATA_START = "RateStartDate";
        const string DATA_ENABLED = "AppRateEnabled";
        const float POPUP_DELAY = 0.5f;

        bool _AppRateEnabled;
        public bool AppRateEnabled
        {
            get { return _AppRateEnabled; }
            set { _AppRateEnabled = value;  DataManager.SetGameValue(DATA_ENABLED, value); }
        }

        /// <summary>
        /// Static, so shared by all instances; it blocks a second dialog until a button handler
        /// clears it.
        /// </summary>
        private static bool _DialogDisplayed;

        RatingSettings  _Settings;
        int             _LaunchesLeft;
        int             _EventsLeft;
        DateTime        _StartTime;

        public void Init(RatingSettings settings)
        {
            _Settings = settings;

            // A missing stored value casts to null and prompting defaults to on; assigning through
            // the property saves the result back.
            var appRateEnabled = (bool?)DataManager.GetGameValue(DATA_ENABLED);
            AppRateEnabled = appRateEnabled ?? true;

            var launchVal = (int?)DataManager.GetGameValue(DATA_LAUNCHES);
            _LaunchesLeft = launchVal ?? _Settings.LaunchesUntilPrompt;

            var eventVal = (int?)DataManager.GetGameValue(DATA_EVENTS);
            _EventsLeft = eventVal ?? _Settings.EventsUntilPrompt;

            var startVal = DataManager.GetGameValue(DATA_START);
            if (startVal == null)
            {
                // On first run the start time is now, stored as ticks so later runs can rebuild it
                // with new DateTime(ticks).
                _StartTime = DateTime.Now;
                DataManager.SetGameValue(DATA_START, DateTime.Now.Ticks);
            }
            else
            {
                _StartTime = new DateTime((long)startVal);
            }
        }

        public void RateApp()
        {
            PalGateway.ActivePal.OpenUrlInExternalBrowser(new Uri("market://details?id=" + (KrakenActivity.GetSingleton() as Context).PackageName));

            // OnAppRate is triggered after POPUP_DELAY seconds rather than at once; RateApp does
            // not wait for it.
            new TimedCallback(TimeSpan.FromSeconds(POPUP_DELAY), () =>
            {
                EventsService.TriggerEvent(Kraken.Core.Events.Defined.Pal.OnAppRate);
            }, null);

            AppRateEnabled = false;
        }

        public void IncrementLaunches(bool canShowPopup)
        {
            if (!_AppRateEnabled)
                return;

            // Pre-decrement stores the new value, so 5 left becomes 4 and 4 is saved; with
            // canShowPopup false the launch is only counted.
            DataManager.SetGameValue(DATA_LAUNCHES, --_LaunchesLeft);

            if (canShowPopup)
                CheckAppRating();
        }

        public void IncrementEvents()
        {
            if (!_AppRateEnabled)
            {
                return;
            }

            // No floor is applied, so the counter can drop below zero; the check treats any value
            // at or below zero as reached.
            DataManager.SetGameValue(DATA_EVENTS, --_EventsLeft);
            CheckAppRating();
        }

        public void ResetProgress()
        {
            _LaunchesLeft = _Settings.LaunchesUntilPrompt;
            DataManager.SetGameValue(DATA_LAUNCHES, _LaunchesLeft);

            _EventsLeft = _Settings.EventsUntilPrompt;
            DataManager.SetGameValue(DATA_EVENTS, _EventsLeft);

            _StartTime = DateTime.Now;
            DataManager.SetGameValue(DATA_START, _StartTime.Ticks);
        }

        void CheckAppRating()
        {
            //Check to see if we should display the rating pop-up.
            if (!_AppRateEnabled)
            {
                return;
            }

            if (_DialogDisplayed)
            {
                return;
            }

            // The dialog needs all three: elapsed days above DaysUntilPrompt and both counters at
            // or below zero; with DaysUntilPrompt 3, 3.5 days elapsed, launches 0 and events -1 it
            // shows, while 3.0 days does not.
            if ((DateTime.Now - _StartTime).TotalDays <= _Settings.DaysUntilPrompt ||
                _LaunchesLeft > 0 || _EventsLeft > 0)
            {
                return;
            }

            //Popup display!
            AlertDialog.Builder builder = new AlertDialog.Builder(KrakenActivity.GetSingleton() as Context, 2131427595)
                .SetTitle(_Settings.AppName)
                .SetMessage(_Settings.Message)
                .SetPositiveButton(_Settings.RateText, OnYesClick)
                .SetNegativeButton(_Settings.CancelText, OnNoClick)
                .SetNeutralButton(_Settings.RateLaterText, OnMaybeClick);

            // Back and outside taps can't dismiss it, so one of the three buttons, the only code
            // that clears _DialogDisplayed, must be pressed.
            builder.SetCancelable(false);

            (KrakenActivity.GetSingleton() as Activity).RunOnUiThread(() => builder.Show());
            // Set right after posting the show, so a later check is blocked even before the dialog
            // actually appears.
            _DialogDisplayed = true;
        }

        void OnYesClick(object sender, EventArgs e)
        {
            RateApp();
            _DialogDisplayed = false;
        }

        void OnMaybeClick(object sender, DialogClickEventArgs e)
        {
            ResetProgress();
            _DialogDisplayed = false;
        }

        void OnNoClick(object sender, DialogClickEventArgs e)
        {
            ResetProgress();
            AppRateEnabled = false;
            _DialogDisplayed = false;
        }
    }
}
