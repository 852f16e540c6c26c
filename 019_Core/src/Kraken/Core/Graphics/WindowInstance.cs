/*
 * Holds the per-window state that GraphicsManager reaches through IWindowInstance: the initial
 * request, render engine, pause flag, view, target and window rectangles, and canvas scale.
 * Subclasses supply event processing, moving and rendering. Dispose marks the window so
 * GraphicsManager's Update drops it, and it releases the render engine.
 */
using System;
using System.Diagnostics;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Interfaces;
using OpenTK;

namespace Kraken.Core.Graphics {
    /// <summary>
    ///     Stores the container for a single window.
    /// </summary>
    public abstract class WindowInstance : Object, IWindowInstance {
        public enum WindowMode { WINDOWED, WINDOWED_FULL_SCREEN, FULLSCREEN, EMBEDDED }

        /// <summary>
        /// Sets the length of both _FpsHistory and _LastFpsDebugString.
        /// </summary>
        protected const int FRAMES_TO_LOG = 60;

        /// <summary>
        /// Ten thousand 100-nanosecond ticks make one millisecond.
        /// </summary>
        protected const double TICKS_PER_MS = 10000d;
        protected static int _NextWindowID;
        protected float _CanvasScaleX = 1.0f;

        protected float _CanvasScaleY = 1.0f;
        protected Stopwatch _FrameTimer;

        /// <summary>
        ///     Circular buffer storing last 60 frames
        /// </summary>
        protected char[] _FpsHistory = new char[FRAMES_TO_LOG];

        /// <summary>
        /// Starts as 60 '0' characters, so GetLast60Frames returns a full-length string before any
        /// frame is logged.
        /// </summary>
        protected string _LastFpsDebugString = new string('0', FRAMES_TO_LOG);

        protected int _LastUpdate = -1;

        protected GraphicsManager.WindowRequest _InitialWindowRequest;

        protected bool _IsDisposed;

        protected long _LastRender;

        protected bool _PauseRenderer;

        protected IRenderEngine _RenderEngine;

        protected bool _RenderLoopActive;

        /// <summary>
        /// Default 16:9 ratio returned by GetAspectRatioLock. Whether the lock applies is the
        /// separate _ScreenAspectLocked flag.
        /// </summary>
        protected Vector2 _Ratio = new Vector2(16, 9);

        protected bool _ScreenAspectLocked;

        protected long _StartTicks;
        /// <summary>
        /// The target, view and window rectangles all start at 1920x1080, so the canvas scale
        /// starts at 1.
        /// </summary>
        protected Rect _TargetSize = new Rect(0, 0, 1920f, 1080f);
        protected Rect _ViewRect = new Rect(0, 0, 1920f, 1080f);
        protected int _WindowID;
        protected Rect _WindowRect = new Rect(0, 0, 1920f, 1080f);

        public override void Dispose() {
            _IsDisposed = true;

            // The engine is nulled so GraphicsManager.UnloadSourceTexture skips this window
            // afterward.
            _RenderEngine?.Dispose();
            _RenderEngine = null;
        }

        public abstract void ProcessEvents();

        public abstract void MoveWindow(Vector2 newPosition);

        public virtual void SetContentAspectRatioLock(bool active) {
            _ScreenAspectLocked = active;
        }

        public virtual bool GetContentAspectRatioLock() {
            return _ScreenAspectLocked;
        }

        public virtual Vector2 GetAspectRatioLock() {
            return _Ratio;
        }

        public virtual string GetLast60Frames() {
            return _LastFpsDebugString;
        }

        public virtual Rect GetTargetSize() {
            return _TargetSize;
        }

        public virtual void SetTargetSize(Rect rec) {
            _TargetSize = rec;
        }

        public virtual Rect GetWindowSize() {
            return _WindowRect;
        }

        public virtual void SetWindowSize(Rect rec) {
            _WindowRect = rec;
        }

        public virtual void RendererPaused(bool state) {
            _PauseRenderer = state;
        }

        public virtual float GetViewHeight() {
            return _ViewRect.Height;
        }

        public virtual float GetViewWidth() {
            return _ViewRect.Width;
        }

        public virtual float GetWindowScaleX() {
            return _CanvasScaleX;
        }

        public virtual float GetWindowScaleY() {
            return _CanvasScaleY;
        }

        /// <summary>
        ///     Get The Current Zoom Canvas Offset
        /// </summary>
        public Vector2 GetViewOffset() {
            return new Vector2(_ViewRect.X, _ViewRect.Y);
        }

        /// <summary>
        ///     Adjust the current view of the window
        /// </summary>
        public virtual void SetView(Rect rec) {
            _ViewRect = rec;
            // Raises WindowCanvasOffsetChanged with this window as data. The canvas scale is not
            // recomputed here; UpdateCanvasScaling must be called for that.
            EventsService.TriggerEvent(Events.Defined.Graphics.WindowCanvasOffsetChanged, this);
        }

        /// <summary>
        ///     Get the current view of the window
        /// </summary>
        public virtual Rect GetView() {
            return _ViewRect;
        }

        public override bool IsDisposed() {
            return _IsDisposed;
        }

        public virtual int GetID() {
            return _WindowID;
        }

        public virtual IRenderEngine GetRenderEngine() {
            return _RenderEngine;
        }

        public virtual GraphicsManager.WindowRequest GetInitialWindowRequest() {
            return _InitialWindowRequest;
        }

        public bool IsPaused() {
            return _PauseRenderer;
        }

        /// <summary>
        ///     Calculate the ratio scaling between the current view and the target view
        /// </summary>
        public void UpdateCanvasScaling() {
            // Scale per axis is view size divided by target size. For example, a 960-wide view
            // over a 1920-wide target gives 0.5. A zero target size yields infinity or NaN rather
            // than an exception.
            _CanvasScaleX = _ViewRect.Width / _TargetSize.Width;
            _CanvasScaleY = _ViewRect.Height / _TargetSize.Height;
        }

        public abstract bool PerformRender();
    }
}
