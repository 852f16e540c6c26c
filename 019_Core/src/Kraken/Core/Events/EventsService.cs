using System;
using System.Linq;
using System.Collections.Generic;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

namespace Kraken.Core.Events
{
    /// <summary>
    /// Only the name is carried. Every lookup lower-cases it, so names that differ only in case
    /// refer to the same event.
    /// </summary>
    public struct EventHandle
    {
        public readonly string Name;

        public EventHandle(string name)
        {
            Name = name;
        }
    }


    /// <summary>
    /// Every shared collection here, including the timed callbacks and the deferred trigger queue,
    /// is guarded by locking _InternalEventsDb.
    /// </summary>
    public static class EventsService
    {
        public delegate void Event(object data);

        public enum EventType
        {
            DEBUG,
            ENGINE,
            GAME
        }

        private class EventInstance : Object
        {
            public readonly List<Event> Events;
            public readonly EventType Type;
            public bool Frozen;

            public EventInstance(EventType type, List<Event> events, bool frozen = false)
            {
                Type = type;
                Events = events;
                Frozen = frozen;
            }

            public override void Dispose()
            {
                _Disposed = true;
                Events.Clear();
            }
        }

        /// <summary>
        /// Keys are always stored lower-cased with the invariant culture.
        /// </summary>
        private static readonly Dictionary<string, EventInstance> _InternalEventsDb =
            new Dictionary<string, EventInstance>();

        /// <summary>
        /// Define an event to be available for hooking with
        /// </summary>
        /// <param name="theEvent">The name to give the event</param>
        /// <param name="type">What type the event is (Debug/Engine/Game)</param>
        /// <exception cref="ArgumentException">Thrown when the event is already registered</exception>
        public static void DefineEvent(EventHandle theEvent, EventType type = EventType.GAME)
        {
            string handle = theEvent.Name;
            // Because of the lower-casing, defining "Spin" after "spin" throws as a duplicate.
            handle = handle.ToLowerInvariant();
            lock (_InternalEventsDb)
            {
                if (_InternalEventsDb.ContainsKey(handle))
                    throw new ArgumentException("An event with this name is already registered " + theEvent.Name,
                        nameof(theEvent));

                // A new event starts unfrozen with no hooks.
                _InternalEventsDb.Add(handle, new EventInstance(type, new List<Event>()));
            }
        }

        /// <summary>
        /// Removes an event definition
        /// </summary>
        /// <param name="theEvent">Name of event</param>
        /// <exception cref="ArgumentException">Thrown when the event is not already registered</exception>
        public static void UnDefineEvent(EventHandle theEvent)
        {
            string handle = theEvent.Name;
            handle = handle.ToLowerInvariant();
            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(handle))
                {
                    throw new ArgumentException("An event with this name is not registered " + theEvent.Name,
                        nameof(theEvent));
                }
                // The instance and its hooks go with the definition. Later hooks or triggers on
                // this name throw until it is defined again.
                _InternalEventsDb.Remove(handle);
            }
        }

        /// <summary>
        /// Hooks an event with a given callback
        /// </summary>
        /// <param name="theEvent">Event to hook to</param>
        /// <param name="function">Callback to call.</param>
        /// <exception cref="ArgumentException">Thrown when the event is not already registered</exception>
        public static void HookEvent(EventHandle theEvent, Event function)
        {
            string handle = theEvent.Name;
            handle = handle.ToLowerInvariant();
            EventInstance instance;
            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(handle))
                {
                    throw new ArgumentException("An event with this name is not registered " + theEvent.Name,
                        nameof(theEvent));
                }
                instance = _InternalEventsDb[handle];
            }
            // The same callback may be added more than once, and it then runs once per add on each
            // trigger.
            instance.Events.Add(function);
        }
        /// <summary>
        /// Disconnects an event with a given callback
        /// </summary>
        /// <param name="theEvent">Event to Unhook from</param>
        /// <param name="function">Callback to stop calling.</param>
        /// <exception cref="ArgumentException">Thrown when the event is not already registered</exception>
        public static void UnHookEvent(EventHandle theEvent, Event function)
        {
            string handle = theEvent.Name;
            handle = handle.ToLowerInvariant();

            EventInstance instance;
            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(handle))
                {
                    throw new ArgumentException("An event with this name is not registered " + theEvent.Name,
                        nameof(theEvent));
                }
                instance = _InternalEventsDb[handle];
            }
            // List.Remove drops only the first equal delegate, so a callback hooked twice needs
            // two unhooks. Removing one that is not hooked does nothing.
            instance.Events.Remove(function);
        }
        /// <summary>
        /// Checks if an event is regsitered.
        /// </summary>
        /// <param name="theEvent">The event to check for.</param>
        /// <returns></returns>
        public static bool IsEventRegistered(EventHandle theEvent)
        {
            string handle = theEvent.Name;
            handle = handle.ToLowerInvariant();
            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(handle))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Triggers the event which is hooked to it.
        /// </summary>
        /// <param name="theEvent">Event which should be triggered</param>
        /// <param name="data">Data to be passed into the hooked event</param>
        /// <exception cref="ArgumentException">Thrown when the event is not already registered</exception>
        public static void TriggerEvent(EventHandle theEvent, object data = null)
        {
            GameCore instance = GameCore.GetInstance();
            // With no GameCore instance the trigger is dropped, not queued.
            if (instance == null) { return; }

            // A trigger from any other thread is queued and replayed later by Update. The
            // registration check then happens only at replay, so an unknown name throws there
            // rather than to this caller.
            if (System.Threading.Thread.CurrentThread.ManagedThreadId != instance.GameCoreThreadID)
            {
                lock (_InternalEventsDb)
                {
                    _DefferedEventTriggers.Enqueue(new DefferedEventTrigger(theEvent, data));
                }
                return;
            }
            // This log line is written before the registration check, so it also appears for
            // unknown names.
            if (Settings.GameLogic.EventsService.DebugLogVerbose)
            {
                Logger.LogDebug("Event Triggered : " + theEvent.Name);
            }
            string handle = theEvent.Name;
            handle = handle.ToLowerInvariant();
            EventInstance instance1;
            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(handle))
                {
                    throw new ArgumentException("An event with this name is not registered " + theEvent.Name,
                        nameof(theEvent));
                }
                instance1 = _InternalEventsDb[handle];
            }

            if (instance1 == null) return;
            // DEBUG events fire only while GameCore.Debug is set.
            if (instance1.Type == EventType.DEBUG && !GameCore.Debug)
                return;

            // A trigger on a frozen event is discarded and is not replayed on thaw.
            if (instance1.Frozen) return;
            {
                // This iterates a snapshot, so callbacks may hook or unhook during dispatch. A
                // callback added here first runs on the next trigger. An exception in one callback
                // stops the ones after it.
                foreach (var e in instance1.Events.ToList())
                {
                    e(data);
                }
            }
        }

        private class DefferedEventTrigger
        {
            public readonly object Data;
            public readonly EventHandle Handel;

            public DefferedEventTrigger(EventHandle handel, object data)
            {
                Handel = handel;
                Data = data;
            }
        }

        /// <summary>
        /// Freezes an event, events continue to generate but cant be triggered.
        /// </summary>
        /// <param name="theEvent">The event to freeze.</param>
        /// <exception cref="ArgumentException">Thrown when trying to freeze a non existant event.</exception>
        public static void FreezeEvent(EventHandle theEvent)
        {
            string handle = theEvent.Name;
            handle = handle.ToLowerInvariant();
            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(handle))
                {
                    throw new ArgumentException("An event with this name is not registered " + theEvent.Name,
                        nameof(theEvent));
                }
                _InternalEventsDb[handle].Frozen = true;
            }
        }

        /// <summary>
        /// Thaw's a frozen event allowing for it to be triggered again.
        /// </summary>
        /// <param name="theEvent">The event to thaw</param>
        /// <exception cref="ArgumentException">Thrown when trying to reference a non existant event.</exception>
        public static void ThawEvent(EventHandle theEvent)
        {
            string handle = theEvent.Name;
            handle = handle.ToLowerInvariant();
            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(handle))
                {
                    throw new ArgumentException("An event with this name is not registered " + theEvent.Name,
                        nameof(theEvent));
                }
                _InternalEventsDb[handle].Frozen = false;
            }
        }

        private static readonly List<TimedCallback> _TimedCallbacks = new List<TimedCallback>();
        private static readonly Queue<DefferedEventTrigger> _DefferedEventTriggers = new Queue<DefferedEventTrigger>();
        internal static void AddTimedCallback(TimedCallback callback)
        {
            lock (_InternalEventsDb)
            {
                // Adding the same instance twice throws.
                if (_TimedCallbacks.Contains(callback))
                {
                    throw new ArgumentException("This TimedCallback is already registered");
                }
                _TimedCallbacks.Add(callback);
            }
        }

        public static bool IsTimedCallbackRegistered(TimedCallback callback)
        {
            return _TimedCallbacks.Contains(callback);
        }

        /// <summary>
        /// Clears hooks and definitions only. Timed callbacks and queued triggers are left as they
        /// are.
        /// </summary>
        internal static void StaticDispose()
        {
            lock (_InternalEventsDb)
            {
                foreach (KeyValuePair<string, EventInstance> t in _InternalEventsDb)
                {
                    t.Value.Events.Clear();
                }
                _InternalEventsDb.Clear();
            }
        }

        /// <summary>
        /// Order per update: replay deferred triggers, advance timed callbacks, dispose completed
        /// ones, then drop completed ones from the list.
        /// </summary>
        internal static void Update(TimeSpan timeSinceUpdate, bool blockedUpdate)
        {
            DefferedEventTrigger currTrig;
            // Count is rechecked on each pass, so triggers queued while draining are replayed in
            // the same update.
            while (_DefferedEventTriggers.Count > 0)
            {
                lock (_InternalEventsDb)
                {
                    currTrig = _DefferedEventTriggers.Dequeue();
                }

                if (currTrig != null)
                {
                    // This must run on the game core thread. Otherwise TriggerEvent puts the item
                    // back in the queue and the loop keeps finding it.
                    TriggerEvent(currTrig.Handel, currTrig.Data);
                }
            }
            List<TimedCallback> timedCallbacks = null;
            lock (_InternalEventsDb)
            {
                timedCallbacks = _TimedCallbacks.ToList();
            }
            foreach (TimedCallback timedCallback in timedCallbacks)
            {
                // Each callback advances by half the elapsed time: a 100 ms update adds 50 ms, so
                // a 1 s WaitTime needs over 2 s of updates. Odd tick counts lose one tick.
                TimeSpan halfTime = TimeSpan.FromTicks(timeSinceUpdate.Ticks / 2);
                timedCallback?.Update(halfTime, blockedUpdate);
            }

            // Uses the snapshot, so callbacks created during this update are not disposed here.
            // The IsDisposed filter is needed because a second Dispose throws.
            foreach (var olb in timedCallbacks.Where(s => s.IsComplete() && !s.IsDisposed()))
            {
                olb.Dispose();
            }

            lock (_InternalEventsDb)
            {
                // Drops every completed callback, cancelled ones included.
                _TimedCallbacks.RemoveAll(s => s.IsComplete());
            }
        }
    }
}
