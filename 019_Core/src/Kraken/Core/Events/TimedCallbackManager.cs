/*
 * Keeps a static map from group name to the timed callbacks in that group, so a whole group can be
 * cancelled or finished at once. TimedCallback adds and removes itself through AddToGroup and
 * RemoveCallbackFromGroup when its group changes or it is disposed. Callbacks with a null group
 * are never stored.
 */
namespace Kraken.Core.Events
{
    using System.Collections.Generic;
    using System.Linq;

    public class TimedCallbackManager
    {
        private static readonly Dictionary<string, List<TimedCallback>> _TimedCallbackGroups =  new Dictionary<string, List<TimedCallback>>();

        internal static void AddToGroup(TimedCallback timedCallback)
        {
            AddToGroup(timedCallback, timedCallback.GroupName);
        }

        internal static void AddToGroup(TimedCallback timedCallback, string groupName)
        {
            if(groupName == null) { return; }
            
            if (!_TimedCallbackGroups.ContainsKey(groupName))
            {
                _TimedCallbackGroups.Add(groupName, new List<TimedCallback>());
            }

            _TimedCallbackGroups[groupName].Add(timedCallback); 
        }

        internal static void RemoveCallbackFromGroup(TimedCallback timedCallback)
        {
            if(timedCallback.GroupName == null) { return; }
            
            if (!_TimedCallbackGroups.ContainsKey(timedCallback.GroupName)) return;
            string group = timedCallback.GroupName;
            _TimedCallbackGroups[group].Remove(timedCallback);
            // Empty groups are deleted, so ContainsKey in CancelGroup reflects only groups with
            // members.
            if (_TimedCallbackGroups[group].Count == 0) _TimedCallbackGroups.Remove(group);
        }

        /// <summary>
        /// Cancels a group of timers 
        /// </summary>
        /// <param name="groupName"> name of the group to cancel</param>
        /// <param name="callfinishAction"> If true causes the ontimeupdate to be called passing true</param>
        public static void CancelGroup(string groupName, bool callfinishAction = false)
        {
            if (!_TimedCallbackGroups.ContainsKey(groupName)) return;
            // The list is copied and the group removed before iterating, so later
            // RemoveCallbackFromGroup calls from Dispose find no group and return early.
            List<TimedCallback> callbacksToCancel = _TimedCallbackGroups[groupName].ToList();
            _TimedCallbackGroups.Remove(groupName);
            foreach (var callback in callbacksToCancel)
            {
                // With callfinishAction, pending callbacks fire OnEnd now; already completed ones,
                // or all of them when the flag is false, are just marked complete.
                if (callfinishAction && callback?.IsComplete() == false)
                {
                    callback?.CallFunction();
                }
                else
                {
                    callback?.CancelTimer();
                }
            }
        }

        public static void StaticDispose()
        {
            _TimedCallbackGroups.Clear();
        }
    }
}
