/*
 * Random picks: a point inside a Rect, or one element of a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core;
using OpenTK;

namespace Core.Common.Helper
{
    public static class RandomExtensions
    {
        public static Vector2 GetRandomPosition(this Random random, Rect rect)
        {
            // NextDouble is in [0,1), so x runs from rect.X up to but not including rect.X +
            // Width.
            var x = (float)((random.NextDouble() * rect.Width) + rect.X);
            var y = (float)((random.NextDouble() * rect.Height) + rect.Y);
            return new Vector2(x, y);
        }

        public static T GetFromCollection<T>(this Random random, IEnumerable<T> collection)
        {
            // A list is used as it is and any other sequence is copied once; Next(0, n) gives
            // 0..n−1, and an empty sequence has no element to return.
            var enumerableCollection = (collection as IList<T>) ?? collection.ToList();
            return enumerableCollection.ElementAt(random.Next(0, enumerableCollection.Count()));
        }
    }
}
