/*
 * A web view that swallows touches while slot input is disabled.
 */
using System;
using Android.Runtime;
using Android.Content;
using Android.Webkit;
using Android.Util;
using Android.Views;

using Core;
using Core.Interfaces.Slots.Web;

namespace LobbyAndroid
{
    public class LobbyWebView : WebView
    {
        private readonly Lazy<ISlotInput> _SlotInput =
            new Lazy<ISlotInput>(() => GlobalCore.Mediator.GetService<ISlotInput>());

        public LobbyWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The slot input service is resolved lazily on the first touch. Returning true marks
            // the event as consumed, so base handling is skipped.
            if (!_SlotInput.Value.InputEnabled)
            {
                return true;
            }

            return base.OnTouchEvent(e);
        }
    }
}
