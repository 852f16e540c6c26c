/*
 * Keeps a process-wide list of updateable objects and runs one update pass over them per call.
 * Each pass copies the list under its lock and then calls Update on every entry whose CanUpdate is
 * true, so objects can register or unregister during a pass without changing the list being
 * walked. In debug mode the pass also times each object and the whole pass, and logs the slow
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Kraken.Core.Debugging;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Interfaces;
using Kraken.Core.GameLogic;

namespace Kraken.Core
{
    public static class UpdateService
    {
        private static readonly List<IUpdateable> _UpdateableObjects = new List<IUpdateable>();

        internal static void Update(TimeSpan timeSinceLastUpdate)
        {
            if (GameCore.Debug)
            {
                DebugUpdate(timeSinceLastUpdate);
                return;
            }
            List<IUpdateable> objects;
            lock (_UpdateableObjects)
            {
                // The lock is held only for the copy, so Update callbacks run without it.
                objects = new List<IUpdateable>(_UpdateableObjects);
            }

            var delta = new TimeSpan(timeSinceLastUpdate.Ticks);

            foreach (var updateableObject in objects.Where(updateableObject => updateableObject.CanUpdate()))
                updateableObject.Update(delta);
        }

        private static void DebugUpdate(TimeSpan timeSinceLastUpdate)
        {
            List<IUpdateable> objects;
            lock (_UpdateableObjects)
            {
                objects = new List<IUpdateable>(_UpdateableObjects);
            }
            var sw = new Stopwatch();
            sw.Start();
            foreach (var updateableObject in objects)
            {
                var watch = sw.Elapsed.TotalMilliseconds;
                if (updateableObject.CanUpdate())
                    updateableObject.Update(new TimeSpan(timeSinceLastUpdate.Ticks));
                var diff = sw.Elapsed.TotalMilliseconds - watch;
                // Any single object that takes more than 2 ms is logged; for example a 3.5 ms
                // update produces a warning naming its type.
                if (diff > 2)
                    Logger.Log(Logger.LogType.WARNING, "Object Update Took " + diff + " ms:" + updateableObject.GetType());
            }
            sw.Stop();

            // Compares the time for the whole pass with GameCore.MAIN_LOOP_MS.
            if (sw.Elapsed.TotalMilliseconds > GameCore.MAIN_LOOP_MS)
                Logger.Log(Logger.LogType.WARNING, "Updater Overrun, taken :" + sw.Elapsed.TotalMilliseconds);
        }

        public static void RegisterUpdateableObject(IUpdateable updateableObject)
        {
            lock (_UpdateableObjects)
            {
                // Duplicates are reported only in debug mode and are still added, so an object
                // registered twice is updated twice per pass.
                if (GameCore.Debug && _UpdateableObjects.Contains(updateableObject))
                    Logger.Log(Logger.LogType.ERROR, "UpdateService.RegisterUpdateableObject warning: " + updateableObject + " already registered!");
                _UpdateableObjects.Add(updateableObject);
                SystemMonitor.UpdateGameObjectCount(_UpdateableObjects.Count);
            }
        }

        public static void UnRegisterUpdateableObject(IUpdateable updateableObject)
        {
            lock (_UpdateableObjects)
            {
                // List.Remove drops only the first matching entry, so a doubly registered object
                // needs two calls.
                _UpdateableObjects.Remove(updateableObject);
                SystemMonitor.UpdateGameObjectCount(_UpdateableObjects.Count);
            }
        }

        public static void StaticDispose()
        {
            lock (_UpdateableObjects)
            {
                _UpdateableObjects.Clear();
            }
        }

        internal static List<IUpdateable> GetAllUpdateables()
        {
            lock (_UpdateableObjects)
            {
                // Returns a copy so that callers can iterate it without holding the lock.
                return new List<IUpdateable>(_UpdateableObjects);
            }

        }
    }
}
