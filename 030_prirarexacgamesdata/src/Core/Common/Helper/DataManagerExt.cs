/*
 * Typed reads from the game value store: a missing value, or one that Convert.ChangeType cannot
 * turn into T, gives default(T), so "abc" read as int returns 0.
 */
using System;
using Kraken.Core.GameLogic;

namespace Core.Common.Helper
{
    public static class DataManagerExt
    {
        public static bool HasValue(string id)
        {
            return (DataManager.GetGameValue(id) != null);
        }

        public static T GetValue<T>(string id)
        {
            try
            {
                var value = DataManager.GetGameValue(id);
                return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
