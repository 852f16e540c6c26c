/*
 * Bridge object for page JavaScript: three exported methods take a string and forward it to the
 * slot interface stored by SetSlotInterface. Each forward is deferred through a zero-delay
 * TimedCallback instead of running on the WebView's JavaScript bridge thread. SetSlotInterface
 * must be called before the page calls in, since each deferred call reads the field when it runs.
 */
using Android.Webkit;
using Java.Interop;
using Kraken.Core.Events;
using System;

namespace LobbyAndroid.Source.Web
{
    public class LobbyInterface : Java.Lang.Object
    {
        private Core.Interfaces.Slots.Web.ISlotInterface _SlotInterface;

        public void SetSlotInterface(Core.Interfaces.Slots.Web.ISlotInterface slotInterface)
        {
            _SlotInterface = slotInterface;
        }

        /// <summary>
        /// Export keeps the Java-visible name onStateChange, and JavascriptInterface makes the
        /// method callable from page script.
        /// </summary>
        [Export]
        [JavascriptInterface]
        public void onStateChange(string value)
        {
            // Because of the deferral, the value reaches the slot interface later, not before this
            // method returns.
            new TimedCallback(TimeSpan.Zero, () =>
            {
                _SlotInterface.StateChanged(value);
            }, null);
        }

        [Export]
        [JavascriptInterface]
        public void onWin(string value)
        {
            new TimedCallback(TimeSpan.Zero, () =>
            {
                _SlotInterface.Win(value);
            }, null);
        }

        [Export]
        [JavascriptInterface]
        public void onDataReceived(string value)
        {
            new TimedCallback(TimeSpan.Zero, () =>
            {
                _SlotInterface.DataReceived(value);
            }, null);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
