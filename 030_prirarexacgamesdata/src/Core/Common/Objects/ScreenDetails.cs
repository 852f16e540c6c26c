/*
 * Holds the device dimensions plus an anchor and a container sized to the target resolution, and
 * keeps that container matched to window 0's target size. Initialise must run first: it creates
 * both objects and hooks Update to the viewport-changed event. After that, every viewport change
 * resizes the container and resets the anchor to the origin. Dispose unhooks the handler and
 * disposes both objects.
 */
using Kraken.Core;
using Kraken.Core.Events;
using Graphics = Kraken.Core.Events.Defined.Graphics;
using Core.Interfaces.GameStructure;
using Kraken.Core.Graphics;
using Kraken.Core.Layout;
using OpenTK;

namespace Core.Common.Objects
{
    public sealed class ScreenDetails : IScreenDetails
    {
        private bool _Disposed;
        public Vector2 Dimensions { get; private set; }

        public Anchor ScreenOffsetAnchor { get; private set; }
        public Container ScreenContainer { get; private set; }

        public void Initialise(Vector2 deviceDimensions, Vector2 targetDimensions)
        {
            Dimensions = deviceDimensions;
            ScreenOffsetAnchor = new Anchor("LobbyScreenOffsetAnchor", 0, 0);
            ScreenContainer = new Container("ScreenContainer", 0, 0, targetDimensions.X, targetDimensions.Y);

            EventsService.HookEvent(Graphics.ViewPortChanged, Update);
        }

        /// <summary>
        /// Returns half the amount by which the container height exceeds 1080. A height of 1200
        /// gives 60, and a smaller height gives a negative result.
        /// </summary>
        public float GetDesignTargetHeightDifference()
        {
            return (ScreenContainer.Height - 1080) / 2f;
        }

        public void Update(object data)
        {
            var window = GraphicsManager.GetWindow(0);
            ScreenOffsetAnchor.X = 0;
            ScreenOffsetAnchor.Y = 0;
            ScreenContainer.Width = window.GetTargetSize().Width;
            ScreenContainer.Height = window.GetTargetSize().Height;
        }

        public bool IsDisposed()
        {
            return _Disposed;
        }

        public void Dispose()
        {
            if (EventsService.IsEventRegistered(Graphics.ViewPortChanged))
            {
                EventsService.UnHookEvent(Graphics.ViewPortChanged, Update);
            }

            ScreenOffsetAnchor.Dispose();
            ScreenContainer.Dispose();
            _Disposed = true;
        }
    }
}
