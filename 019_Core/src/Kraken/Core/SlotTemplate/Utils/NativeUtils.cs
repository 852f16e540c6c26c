using System;
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.SlotTemplate.Utils
{
    public static class NativeUtils
    {
        /// <summary>
        /// Returns each value of the enum, converted to the enum's underlying numeric type and
        /// boxed. For example, a byte-backed enum yields byte values.
        /// </summary>
        public static IEnumerable<object> GrabEnums(Type enumType)
        {
            var enumUnderlyingType = Enum.GetUnderlyingType(enumType);
            var enumValues = Enum.GetValues(enumType);
            return enumValues.Cast<object>().Select((t, i) => enumValues.GetValue(i)).Select(value => Convert.ChangeType(value, enumUnderlyingType)).ToList();
        }

        /// <summary>
        /// Picks a uniformly random element. A sequence that is not a list is materialised once, so
        /// it is not enumerated twice. An empty collection makes ElementAt throw, because Next(0,
        /// 0) returns 0.
        /// </summary>
        public static T FromCollection<T>(this Random random, IEnumerable<T> collection)
        {
            IEnumerable<T> sequence = (collection as IList<T>) ?? collection.ToList();
            return sequence.ElementAt(random.Next(0, sequence.Count()));
        }
    }
}
