using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

namespace Kraken.Core.Debugging
{
    /// <summary>
    /// Simple tool that allows us to monitor the quantity of updateables registered
    /// this lets us help find out why some machines suffer a memory leak
    /// </summary>
    public static class AllocationWatcher
    {
        /// <summary>
        /// Register the existance of an updateable we can log
        /// </summary>
        /// <param name="type"></param>
        internal static void RegisterObject(Type type)
        {
            // When Debug is off nothing is counted, so the counts only cover objects registered
            // while Debug was on.
            if (!GameCore.Debug)
                return;

            lock (_LockingObject)
            {
                if (!_UpdateablesRegister.ContainsKey(type))
                    _UpdateablesRegister.Add(type, 0);

                _UpdateablesRegister[type]++;
            }
        }

        /// <summary>
        /// Notes that an updateable has been disposed of
        /// </summary>
        /// <param name="type"></param>
        internal static void UnRegisterObject(Type type)
        {
            if (!GameCore.Debug)
                return;

            lock (_LockingObject)
            {
                // An unknown type, or one already at zero, is logged and ignored, so a count never
                // goes below zero.
                if (!_UpdateablesRegister.ContainsKey(type) || _UpdateablesRegister[type] <= 0)
                {
                    Logger.Log(Logger.LogType.WARNING, "AllocationWatcher : Updateables - Attempted to unregister a " + type.FullName + " that wasnt registered");
                    return;
                }

                _UpdateablesRegister[type]--;
            }

        }

        /// <summary>
        /// Entries are never removed, so a type whose instances are all gone stays listed with a
        /// count of zero.
        /// </summary>
        private static readonly Dictionary<Type, int> _UpdateablesRegister = new Dictionary<Type, int>();
        /// <summary>
        /// Each snapshot stores counts by position in the register; ReadOut matches a position to a
        /// type using the register's current order.
        /// </summary>
        private static readonly List<Tuple<DateTime, int[]>> _DataSnapShot = new List<Tuple<DateTime, int[]>>();

        private static readonly object _LockingObject = new object();

        /// <summary>
        /// Add a snap shot of the current allocation status
        /// </summary>
        public static void SnapShot()
        {
            lock (_LockingObject)
            {
                // Force collection also - helps ensure conjestion and stuff doesnt get flagged
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true);

                // The forced full collection above still runs when Debug is off; only the
                // recording is skipped.
                if (!GameCore.Debug)
                    return;

                int[] myData = new int[_UpdateablesRegister.Count];

                for (int i = 0; i < _UpdateablesRegister.Count; i++)
                {
                    myData[i] = _UpdateablesRegister.Values.ToList()[i];
                }

                _DataSnapShot.Add(new Tuple<DateTime, int[]>(DateTime.Now, myData));
            }
        }

        /// <summary>
        /// Returns the quantity of registered objects we have
        /// </summary>
        /// <returns></returns>
        internal static int Count()
        {
            lock (_LockingObject)
            {
                return _UpdateablesRegister.Sum(a => a.Value);
            }
        }

        /// <summary>
        /// Returns a string representation of our datasnapshots in csv form
        /// </summary>
        /// <returns></returns>
        public static string ReadOut()
        {
            StringBuilder sb = new StringBuilder();

            if (!GameCore.Debug)
                return "";

            // Takes one last snapshot so the final column always shows the current counts.
            SnapShot();

            lock (_LockingObject)
            {
                // We need to run down this - first up our headings
                foreach (var t in _DataSnapShot)
                {
                    // The leading comma leaves the first column empty, so each timestamp sits
                    // above its snapshot's column of counts.
                    sb.AppendFormat(",{0}", t.Item1.ToString("HH-mm-ss.f"));
                }
                sb.AppendLine();    // new line

                for (int i = 0; i < _UpdateablesRegister.Count; i++)
                {
                    sb.AppendFormat("{0}", _UpdateablesRegister.Keys.ToList()[i]);

                    foreach (var t in _DataSnapShot)
                    {
                        // Types added after an earlier snapshot fall beyond that snapshot's array,
                        // so those cells print as 0.
                        sb.AppendFormat(",{0}", t.Item2.Length <= i ? 0 : t.Item2[i]);
                    }

                    sb.AppendLine();    // New line
                }
            }
            return sb.ToString();
        }
    }
}
