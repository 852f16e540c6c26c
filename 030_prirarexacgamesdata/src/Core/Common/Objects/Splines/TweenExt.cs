/*
 * Starts tweens that move an ITranslatable along a Spline, either by the spline parameter or by
 * distance along it. Each public travel method builds a SplineTween and may seed its Value with
 * the nearest spline point. It then passes the tween to tweener.Tween with an anonymous object
 * whose Value is the goal. Merge combines two objects' public properties into an ExpandoObject.
 */
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Interfaces;
using OpenTK;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace Core.Common.Objects.Splines
{
    public static class TweenExt
    {
        /// <summary>
        /// Samples t from 0 up to MaxT in steps of 0.1 and takes the first sample within 50 units
        /// of the object's position; if none is that close, Value stays 0.
        /// </summary>
        private static void SetClosestPosition(Spline spline,SplineTween st, ITranslatable trans)
        {
            Vector2 position = trans.Position;
            st.Value = 0;
            for (float i = 0; i < spline.MaxT; i += 0.1f)
            {
                if ((spline.GetSplinePoint(i) - position).Length >= 50)
                {
                    continue;
                }
                if (st.SplineBehaviour == SplineTween.Behaviour.LENGTH)
                {
                    //a length tween's value is a distance along the spline: the whole segments before i, then i's part of its own
                    int first = spline.Looped ? 0 : 1;
                    // For example, with i = 2.5 on an unlooped spline, node 0 is skipped, nodes 1
                    // and 2 are summed, and half of node 3's length is added.
                    i = spline.Nodes.Skip(first).Take((int) i).Sum(n => n.Length) + (i - (int) i) * spline.Nodes[first + (int) i].Length;
                }
                st.Value = i;
                return;
            }
        }

        public static Tween TravelNormalised(this Tweener tweener,ITranslatable trans ,Spline spline ,float t,float time,float delay = 0, bool setClosest = true)
        {
            SplineTween st = new SplineTween(spline, trans, SplineTween.Behaviour.NORMALISED);
            if (setClosest)
            {
                SetClosestPosition(spline,st ,trans);
            }

            return tweener.Tween(st, new { Value = t }, time, delay);
        }

        public static Tween Travel(this Tweener tweener, ITranslatable trans, Spline spline, float distance, float time, float delay = 0, bool setClosest = true)
        {
            SplineTween st = new SplineTween(spline, trans, SplineTween.Behaviour.LENGTH);
            if (setClosest)
            {
                SetClosestPosition(spline,st ,trans);
            }
            return tweener.Tween(st, new { Value = distance}, time, delay);
        }

        /// <summary>
        /// Properties of item2 overwrite those of item1 that share a name; if either is null, the
        /// other is returned, or a new empty expando if both are.
        /// </summary>
        public static object Merge(object item1, object item2)
        {
            if (item1 == null || item2 == null)
            {
                return item1 ?? item2 ?? new ExpandoObject();
            }
            
            IDictionary<string, object> expando = new ExpandoObject();
            foreach (PropertyInfo propertyInfo in item1.GetType().GetProperties())
            {
                expando[propertyInfo.Name] = propertyInfo.GetValue(item1, null);
            }

            foreach (PropertyInfo propertyInfo in item2.GetType().GetProperties())
            {
                expando[propertyInfo.Name] = propertyInfo.GetValue(item2, null);
            }

            return expando;
        }
    }
}
