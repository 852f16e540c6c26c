/*
 * Runs the game loop on Android. It adds the assets content directory and maps platform service
 * interfaces to their Android classes. It sizes the render window to a fixed width of 1920 and
 * hides the splash image just before the first frame. After content loads, it hands the mediator
 * to MainActivity and starts the player event service with an Adjust handler.
 */
using Android.Widget;
using Android.Views;
using Android.App;
using Core;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Platform.Services;
using Kraken.Android;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using LobbyAndroid.Source.Services;
using LobbyCore;
using OpenTK;
using KrakenDefines = Kraken.Core.Events.Defined.GameCore;

namespace LobbyAndroid
{
    public sealed class AndroidGame : Game
    {
        protected override bool Init()
        {
            ContentManager.AddContentDirectory("assets");

            // The splash covers the view until the engine raises PreFirstFrameDraw.
            EventsService.HookEvent(KrakenDefines.PreFirstFrameDraw, PreFirstFrame);

            return base.Init();
        }

        private void PreFirstFrame(object data)
        {
            var activity = KrakenActivity.GetSingleton();
            // Android views may only be changed on the UI thread, so the splash lookup and hide
            // are posted there.
            activity.RunOnUiThread(() => { ((ImageView)((Activity)activity).FindViewById(activity.GetGameSplash())).Visibility = ViewStates.Invisible; });
        }

        protected override void RegisterPlatformTypes(ObjectMappings objectMappings)
        {
            objectMappings.Register<IEmailService, AndroidEmailService>(true);
            objectMappings.Register<IWebService, AndroidWebService>(true);
            objectMappings.Register<ISocialService, AndroidSocialService>(true);
            objectMappings.Register<IPlatformMessageService, AndroidPlatformMessageService>(true);
            objectMappings.Register<IClipboardService, AndroidClipboardService>(true);
            objectMappings.Register<IRatingService, AndroidRatingService>(true);
        }

        protected override GraphicsManager.WindowRequest CreateWindowRequest()
        {
            var res = Kraken.Core.Platform.PalGateway.ActivePal.GetScreenResolutions()[0];
            // The width stays at 1920 and the height scales by the first resolution's aspect
            // ratio: 2560x1440 gives 1920 / 2560 * 1440 = 1080.
            var fixedHeight = 1920f / res.X * res.Y;

            var size = new Vector2(1920,fixedHeight);
            return new GraphicsManager.WindowRequest(KrakenActivity.GameView, (int) size.X, (int) size.Y, (int) size.X,
                (int) size.Y, 0, 0, true, false);
        }

        protected override bool PostLoadContent()
        {
            // Base content loading runs first, so the mediator's services exist before
            // MainActivity wires the web view and its messenger callbacks to them.
            var res = base.PostLoadContent();
            ((MainActivity) KrakenActivity.GetSingleton()).OnGamePostLoad(Core.GlobalCore.Mediator);
            // The Adjust handler is the only player event handler passed to the service.
            IPlayerEventHandler[] handlers = {new AdjustAnalytics.Android.AdjustServiceAndroid()};
            Core.GlobalCore.Mediator.GetService<IPlayerEventService>().Initialise(handlers);
            return res;
        }
    }
}
