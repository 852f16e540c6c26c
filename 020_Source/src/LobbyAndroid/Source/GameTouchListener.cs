using Android.Views;
using Kraken.Android;
using Kraken.Core.Graphics;
using Kraken.Core.Input;
using OpenTK;
using System.Linq;

namespace LobbyAndroid.Source
{
    /// <summary>
    /// Outside a slot every touch goes to the game. Inside a slot only touches that hit an enabled
    /// input listener go to the game, and the rest fall through to the web view underneath.
    /// </summary>
    public class GameTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        /// <summary>
        /// Gets or sets a flag telling the component if it's inside a slot.
        /// </summary>
        public bool InsideSlot { get; set; }

        public bool OnTouch(View v, MotionEvent e)
        {
            var window = GraphicsManager.GetWindow(0);
            var index = ((int)e.Action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
            // The pointer index comes from ActionIndex. It selects the coordinates and the pointer
            // id.
            index = e.ActionIndex;
            var id = e.GetPointerId(index);
            var action = e.Action & MotionEventActions.Mask;

            // When input is locked the touch is consumed. A touch outside the view is left
            // unconsumed.
            if (InputManager.GetInputLock() || !window.GetView().Contains(new Vector2(e.GetX(index), e.GetY(index))))
                return InputManager.GetInputLock();

            //If isn't inside slot, let code after handle
            if (!InsideSlot)
            {
                //Always pass touch events to the game after game
                (KrakenActivity.GetSingleton() as Android.App.Activity).OnTouchEvent(e);

                return true;
            }

            //If event is inside touchable area
            int x = (int)((e.GetX(index) - window.GetViewOffset().X) / window.GetWindowScaleX());
            // Screen position minus view offset, divided by window scale, for both x and y. E.g.
            // 550 with offset 50 and scale 0.5 gives 1000.
            int y = (int)((e.GetY(index) - window.GetViewOffset().Y) / window.GetWindowScaleY());

            bool didHitTestSucceed = false;
            switch (action)
            {
                //A finger went down
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                {
                    // The first enabled listener whose hit test passes wins. Returning false
                    // leaves the down, and so the gesture it starts, to the web view.
                    foreach (var listener in InputManager.RegisteredInputListeners.Where(s => s.InputEnabled))
                    {
                        if (listener.PerformHitTest(new Vector2(x, y)))
                        {
                            didHitTestSucceed = true;
                            break;
                        }
                    }

                    if (didHitTestSucceed)
                    {
                        (KrakenActivity.GetSingleton() as Android.App.Activity).OnTouchEvent(e);
                    }

                    return didHitTestSucceed;
                }

                // A finger moved
                case MotionEventActions.Move:
                // A finger went up
                case MotionEventActions.Up:
                // Move, up and cancel inside a slot are not passed to the game. The result is the
                // input lock state.
                case MotionEventActions.PointerUp:
                // The event was cancelled.
                case MotionEventActions.Cancel:
                {
                        didHitTestSucceed = true;
                }
                    break;
            }

            return InputManager.GetInputLock();
        }
    }
}
