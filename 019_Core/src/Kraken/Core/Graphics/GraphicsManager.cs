/*
 * Keeps a static registry that turns queued window requests into live window instances, keeps
 * sprites sorted by Z, and exits the game once the last window is gone. RequestWindow queues
 * requests with sequential IDs. StaticInit builds the first batch after PreInit has defined the
 * graphics events, and Update creates any requests queued later. Update also drops disposed
 * windows on each call. Both the window instances and the GL function object are built by
 * reflection from types held in SystemTypes. StaticDispose returns all static state to its
 * starting values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kraken.Core.Debugging;
using Kraken.Core.Events;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;

namespace Kraken.Core.Graphics {
    /// <summary>
    ///     Core module for handling Graphics management.
    ///     This class is responsible for creating windows and holding references to them.
    /// </summary>
    public static class GraphicsManager {
        /// <summary>
        /// Describes one window to create. The first constructor is for a standalone window. The
        /// second is for a window embedded in a forms control: it forces EMBEDDED mode and zeroes
        /// the position, title and device ID. WindowID starts at 0 in both and is set later by
        /// RequestWindow.
        /// </summary>
        public struct WindowRequest {
            public readonly int CameraOffsetX;
            public readonly int CameraOffsetY;
            public readonly int DeviceID;
            public readonly object FormsControl;
            public readonly int TargetWidth;
            public readonly int TargetHeight;
            public readonly string Title;
            public readonly int DeviceWidth;
            public readonly int DeviceHeight;
            public readonly WindowInstance.WindowMode WindowMode;
            public int X;
            public int Y;
            internal bool VSync;
            internal int WindowID;
            internal bool CursorVisible;

            public WindowRequest(int deviceID, int x, int y, int targetWidth, int targetHeight, int deviceWidth, int deviceHeight, string title, int cameraOffsetX, int cameraOffsetY, WindowInstance.WindowMode windowMode = WindowInstance.WindowMode.WINDOWED, bool vSync = true, bool cursorVisible = false) {
                X = x;
                Y = y;
                TargetWidth = targetWidth;
                TargetHeight = targetHeight;
                DeviceWidth = deviceWidth;
                DeviceHeight = deviceHeight;
                Title = title;
                DeviceID = deviceID;
                CameraOffsetX = cameraOffsetX;
                CameraOffsetY = cameraOffsetY;
                WindowMode = windowMode;
                FormsControl = null;
                WindowID = 0;
                VSync = vSync;
                CursorVisible = cursorVisible;
            }

            public WindowRequest(object control, int targetWidth, int targetHeight, int deviceWidth, int deviceHeight, int cameraOffsetX = 0, int cameraOffsetY = 0, bool vSync = true, bool cursorVisible = false) {
                X = 0;
                Y = 0;
                TargetWidth = targetWidth;
                TargetHeight = targetHeight;
                DeviceWidth = deviceWidth;
                DeviceHeight = deviceHeight;
                Title = "";
                DeviceID = 0;
                CameraOffsetX = cameraOffsetX;
                CameraOffsetY = cameraOffsetY;
                WindowMode = WindowInstance.WindowMode.EMBEDDED;
                FormsControl = control;
                WindowID = 0;
                VSync = vSync;
                CursorVisible = cursorVisible;
            }
        }

        public delegate void WindowEvent(int id);

        /// <summary>
        /// Live windows keyed by the ID that RequestWindow handed out. DestroyWindow removes
        /// entries, and so does Update when it finds a disposed window.
        /// </summary>
        private static readonly Dictionary<int, IWindowInstance> _CurrentWindows = new Dictionary<int, IWindowInstance>();
        /// <summary>
        /// Requests waiting to be created. StaticInit reads the first batch without dequeuing, then
        /// clears the queue. Update dequeues anything added after that.
        /// </summary>
        private static readonly Queue<WindowRequest> _PendingWindowRequests = new Queue<WindowRequest>();


        /// <summary>
        /// Kept in ascending Z order by RegisterSprite. A sprite whose Z equals an existing one
        /// goes before it.
        /// </summary>
        private static readonly LinkedList<Sprite> _SpritesToRender = new LinkedList<Sprite>();
        /// <summary>
        /// Sprites flagged as edited, with no duplicates. The S key handler writes them out in
        /// debug mode and then clears the list.
        /// </summary>
        private static readonly List<Sprite> _DirtySprites = new List<Sprite>();

        private static IGLFunctions _GLFunctions;
        private static bool _GmHasInit;

        /// <summary>
        /// Next window ID to assign. Only StaticDispose resets it to 0.
        /// </summary>
        private static int _LastNewWindowID;

        /// <summary>
        ///     Exposes the internal GL Functions.
        /// </summary>
        public static IGLFunctions GLFunctions => _GLFunctions;

        /// <summary>
        ///     Exposes the internal Sprite list, should only be used for debugging.
        /// </summary>
        public static LinkedList<Sprite> GetSpritesToRender() {
            return _SpritesToRender;
        }

        /// <summary>
        ///     Register pending windows.
        /// </summary>
        public static int RequestWindow(WindowRequest request) {
            Logger.LogDebug("Registering Window Request");
            // The request is a struct passed by value, so only the queued copy gets the ID. The
            // caller must keep the return value instead.
            request.WindowID = _LastNewWindowID;
            _PendingWindowRequests.Enqueue(request);

            _LastNewWindowID++;
            // Returns the ID just assigned. For example, the first call returns 0 and leaves the
            // counter at 1.
            return _LastNewWindowID - 1;
        }

        /// <summary>
        ///     Destroy a specified window
        /// </summary>
        public static void DestroyWindow(IWindowInstance instance) {
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }

            // The dictionary key is the WindowID in the instance's initial request. If those
            // differ, the entry stays in the registry while the instance is still disposed.
            _CurrentWindows.Remove(instance.GetInitialWindowRequest().WindowID);
            instance.Dispose();
            // Exits only after init, so destroying a window before StaticInit does not end
            // startup.
            if (HasInit() && _CurrentWindows.Count <= 0) {
                GameCore.GetInstance().Exit();
            }
        }

        /// <summary>
        ///     Static cleanup.
        /// </summary>
        internal static void StaticDispose() {
            _LastNewWindowID = 0;
            _GmHasInit = false;
            // Disposes from a snapshot list rather than enumerating the dictionary directly.
            foreach (IWindowInstance window in _CurrentWindows.Values.ToList()) {
                window.Dispose();
            }
            _CurrentWindows.Clear();
            _PendingWindowRequests.Clear();
            _SpritesToRender.Clear();
            EventsService.UnDefineEvent(Events.Defined.Graphics.WindowCreated);
            EventsService.UnDefineEvent(Events.Defined.Graphics.WindowCanvasOffsetChanged);

            // Mirrors the condition StaticInit used to hook the handler, so it only unhooks what
            // was hooked.
            if (GameCore.Debug && EventsService.IsEventRegistered(Events.Defined.Input.KeyReleased)) {
                EventsService.UnHookEvent(Events.Defined.Input.KeyReleased, OnKeyRelease);
            }
        }

        /// <summary>
        ///     Prepare GraphicsManager for init.
        /// </summary>
        public static void PreInit() {
            // Defines the events that window creation and SetView later trigger, with the instance
            // as data.
            EventsService.DefineEvent(Events.Defined.Graphics.WindowCreated, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Events.Defined.Graphics.WindowCanvasOffsetChanged, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Events.Defined.Graphics.ViewPortChanged, EventsService.EventType.ENGINE);
        }

        /// <summary>
        ///     Create windows.
        /// </summary>
        public static bool StaticInit() {
            Logger.LogDebug("Beginning Graphics Manager Init");
            // A second call returns false and changes no state.
            if (_GmHasInit) {
                Logger.Log(Logger.LogType.ERROR, "Attempting Graphics Mananger Init but it has already been init");
                return false;
            }

            // At least one RequestWindow call must come before init.
            if (_PendingWindowRequests.Count == 0) {
                Logger.Log(Logger.LogType.ERROR, "Attempting Graphics Mananger Init with no requested windows");
                return false;
            }

            Logger.LogDebug("HookingGLFunctions");
            // The GL type from SystemTypes is created with its parameterless constructor.
            _GLFunctions = (IGLFunctions)Activator.CreateInstance(SystemTypes.GLFunctions);

            Logger.LogDebug("Generating Windows");
            try {
                // Enumerates without dequeuing. If a creation throws, the method returns false and
                // leaves both the queue and _GmHasInit unchanged.
                foreach (WindowRequest request in _PendingWindowRequests) {
                    Logger.LogDebug("Attempting Window Creation");
                    // The window type must have a constructor taking a single WindowRequest.
                    IWindowInstance instance = (IWindowInstance)Activator.CreateInstance(SystemTypes.GraphicsWindowInstance, new object[] { request });
                    _CurrentWindows.Add(request.WindowID, instance);

                    EventsService.TriggerEvent(Events.Defined.Graphics.WindowCreated, instance);
                    Logger.LogDebug("Completed Window Creation");
                }
            } catch (Exception e) {
                Logger.LogDebug("Window generation failed, Reason : " + Describe.DescribeException(e));
                return false;
            }

            _PendingWindowRequests.Clear();

            _GmHasInit = true;

            // Hooks the debug dump only if the input KeyReleased event already exists, so input
            // must be set up before this runs.
            if (GameCore.Debug && EventsService.IsEventRegistered(Events.Defined.Input.KeyReleased)) {
                EventsService.HookEvent(Events.Defined.Input.KeyReleased, OnKeyRelease);
            }

            return true;
        }

        /// <summary>
        ///     Add a sprite to the list of possibly dirty sprites
        /// </summary>
        internal static void AddDirtySprite(Sprite sprite) {
            // Duplicates are ignored. The check is a linear scan of the list.
            if (_DirtySprites.Contains(sprite)) {
                return;
            }
            _DirtySprites.Add(sprite);
        }

        /// <summary>
        ///     Handle debug key press.
        /// </summary>
        private static void OnKeyRelease(object data) {
            if (!GameCore.Debug) {
                return;
            }

            // With nothing dirty, no file is created, so an earlier NewSprites.txt is not
            // overwritten.
            if (_DirtySprites.Count == 0) {
                return;
            }

            // The event data is cast to a keyboard key, and only S writes the file.
            // File.CreateText replaces any existing file.
            if ((Input.Keyboard.Key)data == Input.Keyboard.Key.S) {
                using (StreamWriter sw = File.CreateText("NewSprites.txt")) {
                    foreach (Sprite sprite in _DirtySprites) {
                        // Anchored sprites report their offset from the parent. Unanchored sprites
                        // report their absolute position.
                        string posString = (sprite.ParentAnchor == null) ? $"Position: X={sprite.X}, Y={sprite.Y}" : $"Offset: X={sprite.XOffset} Y={sprite.YOffset}"; 
                        sw.WriteLine($"Sprite: {sprite.Name}, {posString}, Scale: X={sprite.ScaleX} Y={sprite.ScaleY} ");
                    }
                }
                // Cleared after writing, so the next dump lists only sprites flagged since then.
                _DirtySprites.Clear();
            }
        }


        /// <summary>
        ///     Used on window threads to signal a refresh.
        /// </summary>
        internal static bool ManualRender() {
            if (_CurrentWindows != null) {
                // Renders every non-null, undisposed window from a snapshot. The non-short-circuit
                // | calls PerformRender on every window even after one returns true. For example,
                // results false, true, false give true.
                return _CurrentWindows.Values.ToArray().Where(g => g != null).Where(a => !a.IsDisposed()).Aggregate(false, (current, w) => current | w.PerformRender());
            }

            return false;
        }

        /// <summary>
        ///     Internal blocked update for sync with window thread.
        /// </summary>
        internal static void BlockedUpdate() {
            if (_CurrentWindows == null) {
                return;
            }

            // Pumps events for every live window, enumerating the dictionary itself with no
            // snapshot.
            foreach (IWindowInstance window in _CurrentWindows.Values.Where(a => a != null).Where(a => !a.IsDisposed())) {
                window.ProcessEvents();
            }
        }

        /// <summary>
        ///     Internal call for sprites to unload their sources from render engines.
        /// </summary>
        internal static void UnloadSourceTexture(int id) {
            if (_CurrentWindows == null) {
                return;
            }

            // Each window has its own render engine, so the texture ID is unloaded from all of
            // them. A disposed window has a null engine and is skipped.
            foreach (IWindowInstance instance in _CurrentWindows.Values.Where(w => w.GetRenderEngine() != null)) {
                instance.GetRenderEngine().UnloadSourceTexture(id);
            }
        }

        /// <summary>
        ///     Internal update call.
        /// </summary>
        internal static void Update() {
            // Creates windows requested after init. Unlike in StaticInit, an exception here is not
            // caught.
            while (_PendingWindowRequests.Count > 0) {
                WindowRequest request = _PendingWindowRequests.Dequeue();
                Logger.LogDebug("Attempting Window Creation");
                IWindowInstance instance = (IWindowInstance)Activator.CreateInstance(SystemTypes.GraphicsWindowInstance, new object[] { request });
                _CurrentWindows.Add(request.WindowID, instance);
                EventsService.TriggerEvent(Events.Defined.Graphics.WindowCreated, instance);
                Logger.LogDebug("Completed Window Creation");
            }

            if (_PendingWindowRequests.Count > 0) {
                _PendingWindowRequests.Clear();
            }

            if (GameCore.Debug) {
                // In debug mode, F4 toggles the system text and F9 toggles the audio debug
                // display.
                if (Keyboard.IsKeyPressed(Keyboard.Key.F4)) {
                    SystemMonitor.SystemTextEnabled = !SystemMonitor.SystemTextEnabled;
                }
                if (Keyboard.IsKeyPressed(Keyboard.Key.F9)) {
                    SystemMonitor.AudioDebugEnabled = !SystemMonitor.AudioDebugEnabled;
                }
            }

            // Collects the keys of disposed windows into a list first, because a dictionary cannot
            // be modified while it is being enumerated.
            foreach (int key in _CurrentWindows.Where(pair => pair.Value.IsDisposed()).Select(a => a.Key).ToList()) {
                _CurrentWindows.Remove(key);
            }

            // Same exit rule as DestroyWindow: exit once init has run and no windows remain.
            if (HasInit() && _CurrentWindows.Count <= 0) {
                GameCore.GetInstance().Exit();
            }
        }

        /// <summary>
        ///     Get a specified window instance
        /// </summary>
        public static IWindowInstance GetWindow(int id) {
            // Returns null for an unknown ID instead of throwing.
            if (!_CurrentWindows.ContainsKey(id)) {
                return null;
            }

            return _CurrentWindows[id];
        }

        /// <summary>
        ///     Get a list of all window instances
        /// </summary>
        public static List<IWindowInstance> GetWindows() {
            // Returns a copy, so changing the list does not affect the registry.
            return new List<IWindowInstance>(_CurrentWindows.Values);
        }

        /// <summary>
        ///     Get the amount of open windows currently
        /// </summary>
        public static int GetActiveWindowCount() {
            return _CurrentWindows.Count;
        }

        /// <summary>
        ///     Pause rendering
        /// </summary>
        public static void PauseRendering(bool state) {
            // Affects only windows that exist now. Windows created later start with their own
            // pause state.
            foreach (IWindowInstance instance in _CurrentWindows.Values) {
                instance.RendererPaused(state);
            }
        }

        /// <summary>
        ///     Register a sprite for use in the GameScene
        /// </summary>
        internal static void RegisterSprite(Sprite s) {
            // A duplicate only logs a warning, and only in debug mode. The sprite is still
            // inserted a second time.
            if (GameCore.Debug && _SpritesToRender.Contains(s)) {
                Logger.Log(Logger.LogType.WARNING, "GraphicsManager:RegisterSprite Sprite Registered Twice : " + s.GetType());
            }

            if (s == null) {
                throw new ArgumentNullException("s");
            }

            // Finds the first sprite with Z at or above the new one. For example, with Z values 1,
            // 3, 3, 5, a new Z=3 goes before the first 3, and a new Z=6 finds nothing and is
            // appended.
            Sprite spriteToInsertInFrontOf = _SpritesToRender.FirstOrDefault(a => a.Z >= s.Z);

            if (spriteToInsertInFrontOf != null) {
                LinkedListNode<Sprite> node = _SpritesToRender.Find(spriteToInsertInFrontOf);
                if (node != null) {
                    _SpritesToRender.AddBefore(node, s);
                }
            } else {
                _SpritesToRender.AddLast(s);
            }
        }

        /// <summary>
        ///     UnRegister a sprite for use
        /// </summary>
        internal static void UnRegisterSprite(Sprite s) {
            if (s == null) {
                throw new ArgumentNullException("s");
            }

            _SpritesToRender?.Remove(s);
        }

        /// <summary>
        ///     Returns true if the GraphicsModule has been init
        /// </summary>
        public static bool HasInit() {
            return _GmHasInit;
        }
    }
}
