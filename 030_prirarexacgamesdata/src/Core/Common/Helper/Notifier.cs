/*
 * A list of distinct items that calls an action on each item of a given subtype. Register and Add
 * do the same, as do Deregister and Remove; registering a duplicate or removing an absent item
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Common.Helper
{
    public sealed class Notifier<T>
    {
        private readonly List<T> _Items = new List<T>();

        public bool Any()
        {
            return _Items.Any();
        }

        public void Register(T item)
        {
            if (_Items.Contains(item))
                return;

            _Items.Add(item);
        }
        public void Add(T item)
        {
            Register(item);
        }

        public void Invoke<T1>(Action<T1> method) where T1 : T
        {
            // Walking from the end lets an item remove itself while it is called without another
            // item being skipped; items added during the walk lie past the start and wait for the
            // next call.
            for (var i = _Items.Count - 1; i >= 0; --i)
            {
                var item = _Items[i];

                // Items not of type T1 are passed over.
                if ((item is T1) == false)
                    continue;

                var obj = (T1) item;
                method?.Invoke(obj);
            }
        }

        /// <summary>
        /// Takes every item out, then calls them as Invoke does: an item added while they are called stays for the next time
        /// </summary>
        public void InvokeAndClear<T1>(Action<T1> method) where T1 : T
        {
            var taken = new Notifier<T>();
            taken._Items.AddRange(_Items);
            _Items.Clear();
            taken.Invoke(method);
        }

        public void Clear()
        {
            _Items.Clear();
        }
        public void Deregister(T item)
        {
            if (!_Items.Contains(item))
                return;

            _Items.Remove(item);
        }
        public void Remove(T item)
        {
            Deregister(item);
        }
    }
}
