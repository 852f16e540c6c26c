/*
 * An ordered list of key/value entries tagged with a type string. Keys may repeat, and a value may
 * be plain data or a nested Packet.
 */
using System.Collections.Generic;

namespace Kraken.Core.Assets.PackageData {
    public class ParsedPackage : Object {
        public string Type { get; set; }

        public List<System.Tuple<string, object>> Values { get; set; } = new List<System.Tuple<string, object>>();

        public ParsedPackage(string type) {
            Type = type;
        }

        public void Add(System.Tuple<string, object> data) {
            Values.Add(data);
        }

        public void Add(string key, object value) {
            Add(new System.Tuple<string, object>(key, value));
        }

        /// <summary>
        /// A second call does nothing. The first call only empties Values and leaves Type as it
        /// was.
        /// </summary>
        public override void Dispose() {
            if (_Disposed) {
                return;
            }

            _Disposed = true;
            Values.Clear();
        }
    }
}
