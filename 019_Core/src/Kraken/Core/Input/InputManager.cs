/*
 * A static hub that routes pointer and native button input to registered listeners. Platform code
 * enqueues DelayedEvents, which may come from other threads, and Update drains them on its own
 * thread into TriggerMousePress, TriggerMouseMove and TriggerMouseRelease. A press offers itself
 * to hit listeners in descending TouchPriority and records a PressEvent for its pointer id. Later
 * moves and the release are sent to the listeners stored in that event. Native button ids are
 * mapped to Buttons, and changes in their state are turned into presses and releases at each
 * button's hitbox center. StaticInit has to run before Update, because it creates the handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OpenTK;
using Kraken.Core.Events;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Input
{
	public static class InputManager
	{
		public delegate void MouseEvent(int x, int y);

		/// <summary>
		/// Created once in StaticInit from SystemTypes.InputInputHandler. Update and the id-based
		/// RemoveNativeButtonMapping use it without a null check.
		/// </summary>
		private static InputHandler _InputHandler;

		private static readonly List<IInputListener> _RegisteredInputListeners = new List<IInputListener>();
		private static readonly List< Tuple< int, Button > > _NativeButtonMap = new List< Tuple< int, Button > >();
		/// <summary>
		/// The last state seen for each native id. The first report for an id counts as no change.
		/// </summary>
		private static readonly Dictionary< int, bool > _NativeButtonState = new Dictionary< int, bool >();
	    /// <summary>
	    /// Holds one entry per press that is still active. Lookups by id take the first match.
	    /// </summary>
	    private static readonly List< PressEvent > _CurrentPressEvents = new List< PressEvent >();

		/// <summary>
		/// A ConcurrentQueue, so producers can enqueue from any thread while Update dequeues.
		/// </summary>
		internal static readonly ConcurrentQueue<DelayedEvent> DelayedEvents = new ConcurrentQueue<DelayedEvent>();

	    internal struct DelayedEvent
	    {
	        internal enum EventTypes
	        {
	            PRESS,
	            RELEASE,
	            MOVE,
	            CANCEL_ALL
	        }

	        internal EventTypes EventType;
	        internal int X;
	        internal int Y;
	        internal int Id;
	        internal object Data;
	    }

	    public static ReadOnlyCollection<IInputListener> RegisteredInputListeners
	    {
	        // Each call wraps the live list, so the wrapper reflects later changes and is read
	        // without the lock.
	        get { return new ReadOnlyCollection<IInputListener>(_RegisteredInputListeners); }
	    }

		internal static List<Tuple<int, Button>> GetNativeButtonMap() {
			return _NativeButtonMap;
		}

		internal static void StaticInit() {
			EventsService.DefineEvent(Defined.Input.MousePressed, EventsService.EventType.ENGINE);

			EventsService.DefineEvent(Defined.Input.MouseReleased, EventsService.EventType.ENGINE);

			EventsService.DefineEvent(Defined.Input.MouseMoved, EventsService.EventType.ENGINE);

			EventsService.DefineEvent(Defined.Input.KeyPressed, EventsService.EventType.ENGINE);

			EventsService.DefineEvent(Defined.Input.KeyReleased, EventsService.EventType.ENGINE);

			EventsService.DefineEvent(Defined.Input.OnNativeButtonMapChanged, EventsService.EventType.ENGINE);

		    // The handler is only created when none exists, so a repeated init keeps the current
		    // one.
		    if (_InputHandler == null) {
		        _InputHandler = (InputHandler)Activator.CreateInstance(SystemTypes.InputInputHandler);
		    }

            Button.DefineEvents();
		}

		public static void AddNativeButtonMapping(int id, Button button) {
			Logger.Log(Logger.LogType.DEBUG, String.Format("Adding native button mapping for ID: {0}, Button: {1}", id, button.Name));
			// An id keeps at most one mapping: a repeated id logs a warning, drops every pair for
			// that id and adds the new one. The change event fires in both cases.
			if (_NativeButtonMap.FirstOrDefault(a => a.Item1 == id) == null) {
			    _NativeButtonMap.Add(new Tuple<int, Button>(id, button));
			} else {
				Logger.Log(Logger.LogType.WARNING, String.Format("Duplicate native button mapping for id {0}", id));
				_NativeButtonMap.RemoveAll(a => a.Item1 == id);
				_NativeButtonMap.Add(new Tuple<int, Button>(id, button));
			}
			EventsService.TriggerEvent(Defined.Input.OnNativeButtonMapChanged, null);
		}

		public static void RemoveNativeButtonMapping(int id, Button button) {
			// Cancels the press before unmapping, so the button is not left pressed. Only the pair
			// that matches both the id and the button is removed.
			if (button != null) {
				button.CancelPress();
			}
            _InputHandler.RemoveButtonCall(button);
			_NativeButtonMap.RemoveAll(a => a != null && (a.Item1 == id && a.Item2 == button));
			EventsService.TriggerEvent(Defined.Input.OnNativeButtonMapChanged, null);
		}

		public static bool IsNativeButtonMapped(int id, Button btn) {
			return _NativeButtonMap.FirstOrDefault(a => a.Item1 == id && a.Item2 == btn) != null;
		}

		public static void RemoveNativeButtonMapping(Button button) {
			if (button != null) {
				button.CancelPress();
			}
			// Removes every id mapped to this button. Unlike the overload that takes an id, it
			// does not call the handler's RemoveButtonCall.
			_NativeButtonMap.RemoveAll(a => a != null && a.Item2 == button);
			EventsService.TriggerEvent(Defined.Input.OnNativeButtonMapChanged, null);
		}

		internal static void SetNativeButtonState(int id, bool state) {
			bool oldState;
			// Only a change produces a call. For example, id 7 first reported as true is stored
			// with no press; a later false releases it, and a later true presses it.
			if (!_NativeButtonState.ContainsKey(id)) {
				_NativeButtonState.Add(id, state);
				oldState = state;
			} else {
				oldState = _NativeButtonState[id];
			}
			if (!oldState && state) {
				// Iterates over a copy, so callbacks may change the map. Each button gets pointer
				// id 0 at its hitbox center, and the consume flag is ignored.
				foreach (var btn in _NativeButtonMap.ToList()) {
					if (btn.Item1 == id && btn.Item2 != null && !btn.Item2.IsDisposed()) {
						bool d;
						btn.Item2.OnMousePress(0, btn.Item2.HitBox.Center(), out d);
					}
				}
			} else if (oldState && !state) {
				foreach (var btn in _NativeButtonMap.ToList()) {
					if (btn.Item1 == id && btn.Item2 != null && !btn.Item2.IsDisposed()) {
						btn.Item2.OnMouseRelease(0, btn.Item2.HitBox.Center());
					}
				}
			}
			_NativeButtonState[id] = state;
		}

		internal static void ClearNativePressses() {
			Logger.Log(Logger.LogType.DEBUG,"Clearing Native button states");
            foreach (var btn in _NativeButtonMap.ToList()) {
                if (btn.Item2 != null && !btn.Item2.IsDisposed()) {
                    btn.Item2.CancelPress();
                    // Resetting the state to false means the next true report for the id is seen
                    // as a new press.
                    _NativeButtonState[btn.Item1] = false;
                }
            }
		}

		internal static InputHandler GetInputHandler() {
			return _InputHandler;
		}

		public static void ClearInput() {
			// Cancels the listeners but keeps the press events. ClearPressEvents below disposes
			// and removes the events themselves.
			foreach (var p in _CurrentPressEvents.ToList()) {
				p.ClearObjects();
			}
		}

		public static void ClearPressEvents() {
			foreach (var p in _CurrentPressEvents.ToList()) {
				p.Dispose();
			}
			_CurrentPressEvents.Clear();
		}

		internal static void Update() {
			// The keyboard and handler update first so that events they enqueue are handled in
			// this pass. The queue is then dispatched in arrival order.
			Keyboard.Update();
            _InputHandler.Update();

            while (DelayedEvents.TryDequeue(out DelayedEvent delayedEvent)) {
		        switch (delayedEvent.EventType) {
		            case DelayedEvent.EventTypes.MOVE:
		                TriggerMouseMove(delayedEvent.X, delayedEvent.Y, delayedEvent.Id, delayedEvent.Data);
		                break;
		            case DelayedEvent.EventTypes.PRESS:
		                TriggerMousePress(delayedEvent.X, delayedEvent.Y, delayedEvent.Id, delayedEvent.Data);
		                break;
		            case DelayedEvent.EventTypes.RELEASE:
		                TriggerMouseRelease(delayedEvent.X, delayedEvent.Y, delayedEvent.Id, delayedEvent.Data);
		                break;
		            case DelayedEvent.EventTypes.CANCEL_ALL:
		                ClearPressEvents();
		                break;
		        }
            }
		}

		/// <summary>
		/// While true, presses are recorded with no listeners, moves only update coordinates, and
		/// releases dispose their event without calling any listener.
		/// </summary>
		private static bool _IgnoreInput;

		public static void ToggleInputLock(bool toLock) {
			_IgnoreInput = toLock;
		}

		public static bool GetInputLock() {
		    return _IgnoreInput;
		}

	    public static IInputListener GetInputListenerByName(string name) {
			lock (_RegisteredInputListeners) {
				// Returns the first listener with the given name, or null if none has it.
				return _RegisteredInputListeners.FirstOrDefault(b => b.Name == name);
			}
	    }

		public static void RegisterInputListener(IInputListener inputListener) {
			lock (_RegisteredInputListeners) {
				_RegisteredInputListeners.Add(inputListener);
			}
		}

		public static void UnRegisterInputListener(IInputListener inputListener) {
			lock (_RegisteredInputListeners) {
				_RegisteredInputListeners.Remove(inputListener);
			}
		}

		internal static void StaticDispose() {
			foreach (var press in _CurrentPressEvents.ToList()) {
				press.Dispose();
			}
			_CurrentPressEvents.Clear();
			lock (_RegisteredInputListeners) {
				// Listeners are cleared only after the press events are disposed, so cancellations
				// still reach them.
				_RegisteredInputListeners.Clear();
			}
            _InputHandler?.Dispose();

			EventsService.UnDefineEvent(Defined.Input.MousePressed);
			EventsService.UnDefineEvent(Defined.Input.MouseMoved);
			EventsService.UnDefineEvent(Defined.Input.MouseReleased);
			EventsService.UnDefineEvent(Defined.Input.KeyPressed);
			EventsService.UnDefineEvent(Defined.Input.KeyReleased);
			EventsService.UnDefineEvent(Defined.Input.OnNativeButtonMapChanged);
		}

		internal static void TriggerDelayedMouseEvent(DelayedEvent delayedEvent) {
			DelayedEvents?.Enqueue(delayedEvent);
		}

		public static void TriggerMousePress(float x, float y, int id, object data) {
            if (_IgnoreInput) {
                _CurrentPressEvents.Add(new PressEvent(x, y, id, new List<IInputListener>(), data));
                return;
            }
            // The global event fires before any listener sees the press.
            EventsService.TriggerEvent(Defined.Input.MousePressed, new object[] { x, y, id });
			lock (_RegisteredInputListeners) {
				// Listeners are offered the press highest priority first, and disabled ones are
				// skipped. The loop stops at the first listener that asks to consume the press,
				// whether or not it accepted it.
				var ordered = _RegisteredInputListeners.OrderByDescending(s => s.TouchPriority).ToList();
				ordered.RemoveAll(s => !s.InputEnabled);
				var mousePos = new Vector2(x, y);
			    var pressedObjs = new List < IInputListener >();
				foreach (var inputListener in ordered.Where(s => s.PerformHitTest(mousePos))) {
					bool consume ;
					if (inputListener.OnMousePress(id, mousePos,out consume,data)) {
						pressedObjs.Add(inputListener);
					}
					if (consume) {
						break;
					}
				}
				// Recorded even when no listener accepted, so the matching release still finds
				// this pointer's event.
				_CurrentPressEvents.Add(new PressEvent(x, y, id, pressedObjs, data));
			}
		}

		public static void TriggerMouseMove(float x, float y, int id, object data) {
			// Coordinates update even while input is locked, so the release is reported at the
			// last known position.
			if (_CurrentPressEvents.Any(s => s.Id == id)) {
				var pressEvent = _CurrentPressEvents.First(s => s.Id == id);
				pressEvent.X = x;
				pressEvent.Y = y;
                if (_IgnoreInput) {
                    return;
                }
				// OnMove returns true once no pressed listener remains, so hovering is tracked
				// only for pointers that hold nothing.
				if (pressEvent.OnMove(data)) {
					CheckHover(pressEvent, x, y);
				}
			}
			if (_IgnoreInput) {
				return;
			}
		    // A move from a pointer with no press event still raises the global event, unless
		    // input is locked.
		    EventsService.TriggerEvent(Defined.Input.MouseMoved, new object[] { x, y, id });
		}

		private static void CheckHover(PressEvent pressEvent, float x, float y) {
			lock (_RegisteredInputListeners) {
				// A hover object the pointer has left is stopped first. Only the highest-priority
				// enabled hoverable under the pointer can then become the hover.
				if (pressEvent.HoverObject != null && !pressEvent.HoverObject.PerformHitTest(new Vector2(x, y))) {
					pressEvent.RemoveHoverObject();
				}
				var hoverableObjects = _RegisteredInputListeners.OfType<IHoverInputListener>().ToList();
				if (hoverableObjects.Any(s => s.HoverEnabled)) {
				    var newHover = hoverableObjects.Where(s => s.HoverEnabled)
				                                    .OrderByDescending(s => s.TouchPriority)
				                                    .ToList()
				                                    .FirstOrDefault(s => s.PerformHitTest(new Vector2(x, y)));
				    if (newHover != null) {
						// A different target stops the old hover and starts the new one, and the
						// same target receives OnHover. If the old hover was just dropped above,
						// HoverObject is now null and StartHover runs again.
						if (pressEvent.HoverObject != null && pressEvent.HoverObject != newHover) {
							pressEvent.RemoveHoverObject();
							pressEvent.AddHoverObject(newHover, x, y);
						} else if (pressEvent.HoverObject != null) {
							pressEvent.HoverObject.OnHover(new Vector2(x, y));
						} else {
							pressEvent.AddHoverObject(newHover, x, y);
						}
					}
				}
			}
		}

	    public static void TriggerMouseRelease(float x, float y, int id, object data)
	    {
	        if (_IgnoreInput)
	        {
	            var pressEvent = _CurrentPressEvents.FirstOrDefault(s => s.Id == id);
	            if (pressEvent == null) {
	                return;
	            }
	            // Disposing cancels the listeners' presses and stops the hover without calling
	            // OnMouseRelease.
	            pressEvent.Dispose();
	            _CurrentPressEvents.Remove(pressEvent);
                return;
	        }
		    EventsService.TriggerEvent(Defined.Input.MouseReleased, new object[] { x, y, id });
	        var pressEv = _CurrentPressEvents.FirstOrDefault(s => s.Id == id);
	        if (pressEv != null)
	        {
	            pressEv.X = x;
	            pressEv.Y = y;
	            // The position is stored before OnRelease, because OnRelease passes X and Y to
	            // each listener.
	            pressEv.OnRelease(data);
	            pressEv.Dispose();
	            _CurrentPressEvents.Remove(pressEv);
	        }
	        else
	        {
	            // A release whose id has no press event disposes every press event still
	            // outstanding.
	            foreach (var ev in _CurrentPressEvents.ToList())
	            {
	                ev.Dispose();
	                _CurrentPressEvents.Remove(ev);
	            }
	        }
	    }

		/// <summary>
		/// Tracks one pointer from press to release: its last position, the listeners that accepted
		/// its press and its current hover target.
		/// </summary>
		internal class PressEvent : Object {
			internal float X;
			internal float Y;
			internal int Id;
			internal object Data;
			internal readonly List<IInputListener> PressedObjects;
			internal IHoverInputListener HoverObject;
			internal PressEvent(float x, float y, int id, List<IInputListener> inputListeners, object data = null) {
				X = x;
				Y = y;
				Id = id;
				PressedObjects = inputListeners;
			    Data = data;
			}

			public void ClearObjects() {
				foreach (var objs in PressedObjects.ToList()) {
					objs.CancelPress();
				}
				PressedObjects.Clear();
			}

			public bool OnMove(object data) {
			    Data = data;
				foreach (var listener in PressedObjects.ToList()) {
					// A listener that refuses a move has its press cancelled and is dropped from
					// the list.
					if (!listener.OnMouseMove(Id, new Vector2(X, Y), data)) {
						listener.CancelPress(data);
						PressedObjects.Remove(listener);
					}
				}

				return PressedObjects.Count == 0;
			}

			public void OnRelease(object data) {
			    Data = data;
				foreach (var listener in PressedObjects.ToList()) {
					listener.OnMouseRelease(Id, new Vector2(X, Y), data);
				}
				// Clearing here means the Dispose that follows cancels nothing that was already
				// released.
				PressedObjects.Clear();
			}

			public void AddHoverObject(IHoverInputListener inputListener, float x, float y) {
				// StartHover runs before the field is set, so RemoveHoverObject only stops a hover
				// that was started.
				inputListener.StartHover(new Vector2(x, y));
				HoverObject = inputListener;
			}

			public void RemoveHoverObject() {
				HoverObject?.StopHover();
				HoverObject = null;
			}

			public override void Dispose() {
				if (PressedObjects != null) {
					// Cancels the listeners that are still pressed and stops the hover. This is
					// how a locked or lost release ends a press.
					foreach (var listener in PressedObjects.ToList()) {
						listener.CancelPress();
					}
					PressedObjects.Clear();
				}
				HoverObject?.StopHover();
				HoverObject = null;
			    Data = null;
			}
		}
	}
}
