// The host's `screen`: what the game shows, read from the engine's own objects on the game thread, since nothing
// is drawn. Each scene that shows anything, by name, back to front; in it the game's own objects that it shows, each
// shown object that takes a tap, with the screen point a `tap` there reaches it at, the area it takes taps in, and
// the objects over it there that a tap meets first (a popup takes every tap that its buttons don't); and the text
// each shown TextPrinter prints.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Content;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace AndroidHost
{
	internal static class Screen
	{
		/// <summary>The screen is probed for taps every STEP pixels</summary>
		private const int STEP = 8;

		/// <summary>What the game shows now, as lines of text</summary>
		public static string Describe()
		{
			string text = "(the game did not answer)";
			GameThread.Run(() => text = Read());
			return text;
		}

		private static string Read()
		{
			List<Scene> scenes;
			lock (Scene.KnownSceneList)
			{
				scenes = Scene.KnownSceneList.Values.Where(s => !s.IsDisposed()).OrderBy(s => s.Z).ToList();
			}

			// each object, down to the children of custom objects, by the scene it stands in
			var sceneOf = new Dictionary<object, Scene>();
			var contents = new Dictionary<Scene, List<GameObject>>();
			foreach (Scene scene in scenes)
			{
				var objects = new List<GameObject>();
				lock (scene)
				{
					foreach (GameObject gameObject in scene.GetObjectsFromScene<GameObject>())
					{
						objects.Add(gameObject);
						if (gameObject is CustomObject custom) objects.AddRange(custom.Descendants());
					}
				}
				contents[scene] = objects;
				foreach (GameObject gameObject in objects) sceneOf[gameObject] = scene;
			}

			List<Tap> taps = FindTaps();
			var text = new StringBuilder();
			// the game's own objects that show (those that take a tap are listed with their taps)
			void Shows(IEnumerable<CustomObject> objects, string where)
			{
				foreach (CustomObject shown in objects.Where(o => !(o is IInputListener) && !o.IsDisposed() && o.Visible))
					text.Append("  shows ").Append(shown.Name).Append(" (").Append(shown.GetType().Name).Append(')').Append(where).AppendLine();
			}
			// a scene is shown while anything in it is: a popup shows its objects in a scene that stays hidden
			foreach (Scene scene in scenes.Where(s => contents[s].Any(o => !o.IsDisposed() && o.Visible)))
			{
				text.Append("scene ").Append(scene.Name).AppendLine();
				Shows(scene.GetObjectsFromScene<CustomObject>(), "");
				foreach (Tap tap in taps.Where(t => (sceneOf.TryGetValue(t.Listener, out Scene s) ? s : t.Listener as Scene) == scene))
					text.AppendLine(tap.ToString());
				foreach (TextPrinter printer in contents[scene].OfType<TextPrinter>().Where(p => p.Visible && !string.IsNullOrWhiteSpace(p.Text)))
					text.Append("  text ").Append(printer.Name).Append(" \"").Append(printer.Text.Replace("\n", "\\n")).Append('"').AppendLine();
			}
			Shows(GameCore.GetGameObjects().OfType<CustomObject>().Where(o => !sceneOf.ContainsKey(o)), " (in no scene)");
			foreach (Tap tap in taps.Where(t => !sceneOf.ContainsKey(t.Listener) && !(t.Listener is Scene)))
				text.AppendLine(tap + " (in no scene)");
			return text.ToString().TrimEnd();
		}

		/// <summary>
		/// The shown input listeners that a tap somewhere on the screen hits, each with the point where the fewest
		/// others that the engine asks first (higher touch priority) are hit too
		/// </summary>
		private static List<Tap> FindTaps()
		{
			// the engine asks every enabled listener, shown or not, in this order; only the shown ones are listed
			List<IInputListener> ordered = InputManager.RegisteredInputListeners
				.Where(l => l.InputEnabled).OrderByDescending(l => l.TouchPriority).ToList();
			IWindowInstance window = GraphicsManager.GetWindow(0);
			float scaleX = window?.GetWindowScaleX() ?? 1, scaleY = window?.GetWindowScaleY() ?? 1;
			Vector2 offset = window?.GetViewOffset() ?? Vector2.Zero;

			var taps = ordered.Where(Shown).Distinct().ToDictionary(l => l, l => new Tap(l));
			for (int y = STEP / 2; y < Context.HostScreenHeight; y += STEP)
			{
				for (int x = STEP / 2; x < Context.HostScreenWidth; x += STEP)
				{
					var position = new Vector2((x - offset.X) / scaleX, (y - offset.Y) / scaleY);
					var above = new List<IInputListener>();
					foreach (IInputListener listener in ordered)
					{
						if (!HitTest(listener, position)) continue;
						if (taps.TryGetValue(listener, out Tap tap)) tap.Add(x, y, above);
						above.Add(listener);
					}
				}
			}
			return taps.Values.Where(t => t.Points.Count > 0).ToList();
		}

		private static bool HitTest(IInputListener listener, Vector2 position)
		{
			try
			{
				return listener.PerformHitTest(position);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static bool Shown(IInputListener listener)
		{
			if (!(listener is GameObject gameObject)) return true;
			if (gameObject.IsDisposed() || !gameObject.Visible) return false;
			return !(listener is ClickableObject clickable) || clickable.Sprite == null || clickable.Sprite.Visible;
		}

		private static string Describe(IInputListener listener) => listener.Name + " (" + listener.GetType().Name + ")";

		/// <summary>Where a tap reaches one input listener</summary>
		private sealed class Tap
		{
			public readonly IInputListener Listener;
			public readonly List<(int X, int Y)> Points = new List<(int, int)>();
			private List<IInputListener> _LeastAbove;
			private readonly List<(int X, int Y)> _LeastAbovePoints = new List<(int, int)>();

			public Tap(IInputListener listener)
			{
				Listener = listener;
			}

			public void Add(int x, int y, List<IInputListener> above)
			{
				Points.Add((x, y));
				if (_LeastAbove == null || above.Count < _LeastAbove.Count)
				{
					_LeastAbove = above.ToList();
					_LeastAbovePoints.Clear();
				}
				if (above.Count == _LeastAbove.Count) _LeastAbovePoints.Add((x, y));
			}

			/// <summary>"tap X Y name (type) area ... [under ...]": the point nearest the middle of the points with the fewest above</summary>
			public override string ToString()
			{
				double midX = _LeastAbovePoints.Average(p => p.X), midY = _LeastAbovePoints.Average(p => p.Y);
				(int X, int Y) point = _LeastAbovePoints.OrderBy(p => (p.X - midX) * (p.X - midX) + (p.Y - midY) * (p.Y - midY)).First();
				string area = $"area {Points.Min(p => p.X) - STEP / 2},{Points.Min(p => p.Y) - STEP / 2} to {Points.Max(p => p.X) + STEP / 2},{Points.Max(p => p.Y) + STEP / 2}";
				string under = _LeastAbove.Count > 0 ? " under " + string.Join(", ", _LeastAbove.Select(Describe)) : "";
				return $"  tap {point.X} {point.Y}  {Describe(Listener)} {area}{under}";
			}
		}
	}

	/// <summary>Runs an action on the game's thread, in its next update, and waits for it (five seconds at most)</summary>
	internal sealed class GameThread : IUpdateable
	{
		private readonly Action _Action;
		private readonly ManualResetEventSlim _Done = new ManualResetEventSlim();

		private GameThread(Action action)
		{
			_Action = action;
		}

		public static void Run(Action action)
		{
			var run = new GameThread(action);
			UpdateService.RegisterUpdateableObject(run);
			if (!run._Done.Wait(TimeSpan.FromSeconds(5)))
				UpdateService.UnRegisterUpdateableObject(run);
		}

		public void Update(TimeSpan timeSinceUpdate)
		{
			UpdateService.UnRegisterUpdateableObject(this);
			try
			{
				_Action();
			}
			catch (Exception e)
			{
				Console.WriteLine("screen: " + e.Message);
			}
			_Done.Set();
		}

		public bool CanUpdate() => true;
	}
}
