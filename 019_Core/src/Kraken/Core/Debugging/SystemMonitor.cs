/*
 * Collects debug timings and resource figures and shows them in on-screen debug panels. Lifecycle
 * hooks time Init and LoadContent. PostLoadContent creates the printers and menus that
 * UpdateDebugOutput later fills, so it must run before the first PreUpdate. PreRender/PostRender
 * pairs time each screen's render, and PreUpdate measures the gap between updates and drives the
 * panel refresh. RegisterRenderData gathers per-screen counts for DumpRenderData. Most entry
 * points return at once unless GameCore.Debug is set, and the timing state is shared under
 * _LockingObject.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Audio.Interfaces;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.Sys;
using OpenTK;

#endregion

namespace Kraken.Core.Debugging
{
	public static class SystemMonitor
	{

		#region Global

		/// <summary>
		/// Indexed by screen id, so screens 0 to 19 are supported. A slot holds a stopwatch only
		/// between PreRender and PostRender for that screen.
		/// </summary>
		private static readonly Stopwatch[] _RenderTimers = new Stopwatch[20];
		private static readonly double[] _ScreenFrameTimeMs = new double[20];
		private static readonly double[] _ScreenAverageFrameTimeMs = new double[20];
		private const int FRAMES_TO_LOG = 60;
		private static readonly object _LockingObject = new object();

		/// <summary>
		/// One digit character for each sixtieth of the last second, counting the updates that fell
		/// in that slot, up to '9'. PreInit fills it with '0' so the digit arithmetic in
		/// UpdateDebugOutput starts from zero.
		/// </summary>
		private static readonly char[] _FrameHistory = new char[FRAMES_TO_LOG];

		private static readonly StringBuilder _OutputString = new StringBuilder();

		public static bool AudioDebugEnabled = false;
		public static bool SystemTextEnabled = false;
		private static long _RenderFrameStart;

		private static Stopwatch _UpdateFrameTimer = null;
		private static double _UpdateFrameTimeMs;
		private static double _UpdateAverageFrameTimeMs;
		private static int _GameObjectCount;

		// Output
		private static Stopwatch _InitStopwatch;
		private static Stopwatch _LoadContentStopWatch;
		private static TextPrinter _TextOutput;
		private static TextPrinter _AudioOutput;
		private static DebugMenu _DebugMenu;
		private static DebugMenu _AudioMenu;
		private static double _FrameStep;
		private static DateTime _StartTime;
		private static int _LastFrameLogUpdate;
		private static long _UpdateFrameLastTicks;
		private static float _MaxTextureMemoryAllocated;
		private static float _MaxRamAllocated;
		private static double _AverageCpuUsage;

		#endregion

		#region PreInit

		public static void PreInit()
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			// Init..
			_StartTime = DateTime.Now;

			for (int i = 0; i < FRAMES_TO_LOG; i++)
			{
				_FrameHistory[i] = '0';
			}

			// Everything.
			_InitStopwatch = Stopwatch.StartNew();
#pragma warning restore 162
		}

		#endregion

		#region PostInit

		public static void PostInit()
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			_InitStopwatch.Stop();

			Logger.LogDebug(@"Init Completed in " + _InitStopwatch.ElapsedMilliseconds + @" ms");
#pragma warning restore 162
		}

		#endregion

		#region PreLoadContent

		public static void PreLoadContent()
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162
			_LoadContentStopWatch = Stopwatch.StartNew();
#pragma warning restore 162
		}

		#endregion

		#region PostLoadContent

		public static void PostLoadContent()
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162
			_LoadContentStopWatch.Stop();

			Logger.LogDebug(@"LoadContent Completed in " + _LoadContentStopWatch.ElapsedMilliseconds + @" ms");

			_TextOutput = new TextPrinter(short.MaxValue, TextureManager.GetDebugFontAddress())
			{
				Offset = new Vector2(0, 15),
				HorizontalSpacing = -2f,
				Visible = false
			};

			_AudioOutput = new TextPrinter(short.MaxValue, TextureManager.GetDebugFontAddress())
			{
				Offset = new Vector2(0, 15),
				HorizontalSpacing = -2f,
				Visible = false
			};

			_DebugMenu = new DebugMenu(_TextOutput.Z - 1, 0, @"Debug Output");
			_DebugMenu.AddTextPrinter(_TextOutput);

			_AudioMenu = new DebugMenu(_AudioOutput.Z - 1, 0, @"Audio Output");
			_AudioMenu.AddTextPrinter(_AudioOutput);
#pragma warning restore 162
		}

		#endregion

		#region PreRender

		/// <summary>
		///     Starts a timer to calculate the last rendertime
		/// </summary>
		public static void PreRender(int screenID)
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			lock (_LockingObject)
			{
				// PostRender nulls the slot, so each render gets a fresh stopwatch and the start
				// reading taken below is normally 0 ms.
				if (_RenderTimers[screenID] == null)
				{
					_RenderTimers[screenID] = Stopwatch.StartNew();
				}

				_RenderFrameStart = _RenderTimers[screenID].ElapsedMilliseconds;
			}
#pragma warning restore 162
		}

		#endregion

		#region PostRender

		/// <summary>
		///     Says the last frame time to the variable which can be called on updates.
		/// </summary>
		public static void PostRender(int screenID)
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			lock (_LockingObject)
			{
				// Needs a PreRender for this screen first; otherwise the slot is null and this
				// line throws.
				_ScreenFrameTimeMs[screenID] = _RenderTimers[screenID].ElapsedMilliseconds - _RenderFrameStart;

				// An exponential average weighting the newest frame by 0.2: an average of 10 ms
				// and a 20 ms frame give 12 ms.
				_ScreenAverageFrameTimeMs[screenID] = _ScreenAverageFrameTimeMs[screenID] * 0.8f +
															  _ScreenFrameTimeMs[screenID] * 0.2f;

				_RenderTimers[screenID] = null;
			}
#pragma warning restore 162
		}

		#endregion

		#region PreUpdate

		public static void PreUpdate()
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			lock (_LockingObject)
			{
				if (_UpdateFrameTimer == null)
				{
					_UpdateFrameTimer = Stopwatch.StartNew();
				}

				long currentFrameTicks = _UpdateFrameTimer.ElapsedTicks;

				// Stopwatch.Frequency / 1000 is ticks per millisecond; at a frequency of
				// 10,000,000, a gap of 166,667 ticks is 16.67 ms. On the first call the last tick
				// count is 0, so the interval is the time since the timer was just started.
				_UpdateFrameTimeMs = (currentFrameTicks - _UpdateFrameLastTicks) / (Stopwatch.Frequency / 1000d);

				// Runs inside the lock and before the last-tick update, so the panel uses the
				// interval just measured.
				UpdateDebugOutput(_UpdateFrameTimeMs);

				_UpdateFrameLastTicks = currentFrameTicks;

				// A slower average than the render one: 0.95 of the old value plus 0.05 of the
				// new.
				_UpdateAverageFrameTimeMs = _UpdateAverageFrameTimeMs * 0.95f +
														   _UpdateFrameTimeMs * 0.05f;
			}
#pragma warning restore 162
		}

		#endregion

		#region PostUpdate

		public static void PostUpdate()
		{
			// Not gated by GameCore.Debug. Releasing F10 overwrites AllocationWatcher.csv with the
			// current readout.
			if (Keyboard.IsKeyReleased(Keyboard.Key.F10))
			{
				using (StreamWriter sw = File.CreateText(@"AllocationWatcher.csv"))
				{
					sw.Write(AllocationWatcher.ReadOut());
				}
			}
		}

		#endregion

		#region UpdateGameObjectCount

		public static void UpdateGameObjectCount(int count)
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			_GameObjectCount = count;
#pragma warning restore 162
		}

		#endregion

		#region GetLastFrameTime

		public static double GetLastFrameTime(int screen)
		{
			if (!GameCore.Debug) return 0;

#pragma warning disable 162

			lock (_LockingObject)
			{
				// The bounds match the 20 slots of the per-screen arrays.
				if (screen < 0 || screen >= 20)
				{
					throw new ArgumentOutOfRangeException(@"screen");
				}

				return _ScreenFrameTimeMs[screen];
			}
#pragma warning restore 162
		}

		#endregion

		#region GetLastUpdateTime

		public static double GetLastUpdateTime()
		{
			if (!GameCore.Debug) return 0;

#pragma warning disable 162

			lock (_LockingObject)
			{
				return _UpdateFrameTimeMs;
			}
#pragma warning restore 162
		}

		#endregion

		private static readonly List<Tuple<int, int, int>> _RenderData = new List<Tuple<int, int, int>>();

		#region RegisterRenderData

		public static void RegisterRenderData(int screen, int sprites, int quads)
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			lock (_RenderData)
			{
				_RenderData.Add(new Tuple<int, int, int>(screen, sprites, quads));
			}
#pragma warning restore 162
		}

		#endregion

		#region DumpRenderData

		/// <summary>
		/// Writes one screen,sprites,quads row per registered entry and replaces any existing file.
		/// The list is not cleared, so later dumps repeat the earlier rows.
		/// </summary>
		public static void DumpRenderData(string fileName)
		{
			if (!GameCore.Debug) return;

#pragma warning disable 162

			lock (_RenderData)
			{
				using (StreamWriter sw = File.CreateText(fileName))
				{
					foreach (Tuple<int, int, int> data in _RenderData)
					{
						sw.WriteLine("{0},{1},{2}", data.Item1, data.Item2, data.Item3);
					}
				}
			}
#pragma warning restore 162
		}

		#endregion

		#region UpdateDebugOutput

		/// <summary>
		/// Needs PostLoadContent to have created the menus and printers, since they are used here
		/// without null checks.
		/// </summary>
		private static void UpdateDebugOutput(double updateMs)
		{
			_DebugMenu.Visible = SystemTextEnabled;
			_AudioMenu.Visible = AudioDebugEnabled;

			// The audio panel refreshes whenever AudioDebugEnabled is set, even before the Debug
			// check below.
			if (AudioDebugEnabled)
			{
				_AudioOutput.Text = (AudioService.Instance as IAudioManagerInternal).GetDebugData();

				_AudioMenu.SetWidth(_AudioOutput.Width);
				_AudioMenu.SetHeight(_AudioOutput.Height);
			}

			if (!GameCore.Debug) return;

			if (!_DebugMenu.Visible) return;

			_FrameStep += updateMs;
			// Keeps a running position within a one-second window; for example, 990 ms plus 20 ms
			// wraps to 10 ms.
			_FrameStep %= 1000;

			// Frame Step will have a 0-1000ms second range of time in it.
			// We want to convert this to a 0-60 range as we have 60 frames to go through.
			int currentframeStep = (int)((_FrameStep / 1000.0) * FRAMES_TO_LOG);

			// Only the iteration where i equals the current slot does any work. On entering a new
			// slot, every slot passed since the last update is reset to '0', the new slot
			// included, and then that slot is incremented. Further updates within the same slot
			// keep incrementing it, capped at '9'. Moving from slot 29 to 30 clears slot 30 and
			// sets it to '1'.
			for (int i = 0; i < FRAMES_TO_LOG; i++)
			{
				if (currentframeStep != i) continue;

				while (_LastFrameLogUpdate != i)
				{
					_LastFrameLogUpdate = (_LastFrameLogUpdate + 1) % FRAMES_TO_LOG;

					_FrameHistory[_LastFrameLogUpdate] = '0';
				}

				if (_FrameHistory[i] >= '9') continue;
				_FrameHistory[i]++;
			}

			_LastFrameLogUpdate = currentframeStep;

			_OutputString.Clear();

			int updatesPerSecond = 0;

			_OutputString.Append("updates:" + Environment.NewLine);

			// The current slot prints as '.' and is left out of the sum, so UPS counts updates
			// over the other 59 slots, roughly the last second.
			for (int i = 0; i < FRAMES_TO_LOG; i++)
			{
				if (i == _LastFrameLogUpdate)
				{
					_OutputString.Append(".");
				}
				else
				{
					_OutputString.Append(_FrameHistory[i]);

					updatesPerSecond += _FrameHistory[i] - '0';
				}
			}

			_OutputString.Append("UPS: " + updatesPerSecond + Environment.NewLine);

			_OutputString.Append("Renders:" + Environment.NewLine);

			foreach (IWindowInstance window in GraphicsManager.GetWindows())
			{
				_OutputString.AppendFormat(@"----{0} FPS:{1}" + "\n", window.GetID() + 1, window.GetLast60Frames());
			}

			long currentBytes = GC.GetTotalMemory(false);

			// Dividing bytes by 1048576 and rounding to two places gives mebibytes; 52,428,800
			// bytes shows as 50.00. Only window 0's render engine is queried, so at least one
			// window must exist.
			float mbAllocated = (float)Math.Round(GraphicsManager.GetWindow(0)
																  .GetRenderEngine()
																  .GetAssignedTextureMemory() / 1048576f,
													   2);

			float mbCurrent = (float)Math.Round(currentBytes / 1048576f, 2);

			_MaxTextureMemoryAllocated = Math.Max(_MaxTextureMemoryAllocated, mbAllocated);
			_MaxRamAllocated = Math.Max(_MaxRamAllocated, mbCurrent);

			// CPU usage is smoothed with a 0.98 weight on the old value and shown below multiplied
			// by 100.
			_AverageCpuUsage = (_AverageCpuUsage * 0.98f) + (Sys.Core.GetProcessCpuUsage() * 0.02f);

			_OutputString.AppendLine("-");
			_OutputString.AppendFormat(@"Uptime: {0:hh\:mm\:ss\.ff}" + "\n",
										 DateTime.Now.Subtract(_StartTime));

			_OutputString.AppendFormat(@"Active Game Objects : {0} " + "\n", _GameObjectCount);

			_OutputString.AppendFormat(@"Active Objects : {0} " + "\n", AllocationWatcher.Count());

			_OutputString.AppendFormat(@"Loaded Textures : {0} from {1} raws " + "\n",
										 TextureManager.GetCurrentTextureCount(),
										 TextureManager.GetCurrentRawFileCount());

			_OutputString.AppendFormat(@"Texture Memory:{0:000.00}MB Max:{1:000.00}MB" + "\n",
										 mbAllocated, _MaxTextureMemoryAllocated);

			_OutputString.AppendFormat(@"Active Shaders {0}" + "\n",
										 ShaderManager._ActiveShaders.Count);

			_OutputString.AppendFormat(@"Ram Usage: {0:000.00}MB ({1:000000000}) Max:{2:000.00}MB " + "\n",
										 mbCurrent,
										 currentBytes, _MaxRamAllocated);

			_OutputString.AppendFormat(@"Process Core Usage {0:000.00} " + "\n", _AverageCpuUsage * 100.0d);


			// Rounded to three places and then scaled to a percentage, so a multiplier of 1.25
			// shows as 125%.
			_OutputString.AppendFormat(@"Engine Speed Multiplier {0}% " + "\n", Math.Round(GameCore.GetInstance().EngineSpeedMultiplier, 3) * 100d);


			_TextOutput.Text = _OutputString.ToString();

			_DebugMenu.SetWidth(_TextOutput.Width);
			_DebugMenu.SetHeight(_TextOutput.Height + _TextOutput.YOffset);
		}

		#endregion

		/// <summary>
		/// Calls Dispose on both menus without null checks, so PostLoadContent must have run. It
		/// then stops and drops all 20 screen stopwatches and the other stopwatches, and zeroes the
		/// per-screen times.
		/// </summary>
		internal static void StaticDispose()
		{
			_DebugMenu.Dispose();
			_AudioMenu.Dispose();

			_DebugMenu = null;
			_AudioMenu = null;
			_TextOutput = null;
			_AudioOutput = null;

			for (int i = 0; i < 20; i++)
			{
				if (_RenderTimers[i] != null)
				{
					_RenderTimers[i].Stop();
					_RenderTimers[i].Reset();

					_RenderTimers[i] = null;
				}

				_ScreenFrameTimeMs[i] = 0;
				_ScreenAverageFrameTimeMs[i] = 0;
			}

			if (_UpdateFrameTimer != null)
			{
				_UpdateFrameTimer.Stop();
				_UpdateFrameTimer.Reset();

				_UpdateFrameTimer = null;
			}

			if(_InitStopwatch!=null)
			{
				_InitStopwatch.Stop();
				_InitStopwatch.Reset();

				_InitStopwatch = null;
			}

			if (_LoadContentStopWatch != null)
			{
				_LoadContentStopWatch.Stop();
				_LoadContentStopWatch.Reset();

				_LoadContentStopWatch = null;
			}

			_OutputString?.Clear();
		}
	}
}
