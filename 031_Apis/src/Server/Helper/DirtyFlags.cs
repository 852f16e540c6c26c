/*
 * Keeps a true/false dirty state for each key. Mark sets one key and MarkAll sets every key
 * already present. Consume reads a key and clears it in one step, and counts a key it has never
 * seen as dirty once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Server.Helper {
    public sealed class DirtyFlags<T> : IEnumerable<KeyValuePair<T, bool>> where T : IComparable {
        private readonly Dictionary<T, bool> _Dictionary = new Dictionary<T, bool>();

        public DirtyFlags<T> AddKey(T key) {
            // Dictionary.Add throws on a key that is already present, so AddKey and Add accept
            // each key only once.
            _Dictionary.Add(key, false);

            return this;
        }

        public void Add(T creditDirty) {
            AddKey(creditDirty);
        }

        public void Mark(T key) {
            if(!_Dictionary.ContainsKey(key)) {
                AddKey(key);
            }

            _Dictionary[key] = true;
        }

        public void MarkAll() {
            foreach(var key in _Dictionary.Keys.ToList()) {
                _Dictionary[key] = true;
            }
        }

        /// <summary>
        /// Returns true when the key was dirty or unseen. For example, Mark("A") then Consume("A")
        /// gives true, and a second Consume("A") gives false.
        /// </summary>
        public bool Consume(T key) {
            if(!_Dictionary.ContainsKey(key)) {
                AddKey(key);
                return true;
            }

            if(!_Dictionary[key]) {
                return false;
            }

            _Dictionary[key] = false;
            return true;
        }

        public IEnumerator<KeyValuePair<T, bool>> GetEnumerator() {
            return (IEnumerator<KeyValuePair<T, bool>>)_Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return _Dictionary.GetEnumerator();
        }
    }
}
