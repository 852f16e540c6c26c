/*
 * Helpers that split a ParsedPackage's entries into plain data values and nested Packet values,
 * plus a default-value helper for types. GetData and GetPackets apply opposite tests to the same
 * Values list, so each entry appears in exactly one of the two results, in its original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sbatman.Serialize;

namespace Kraken.Core.Assets.PackageData {
    public static class PackageDataExtensions {
        
        public static object GetDefaultValue(this Type t) {
            // Reference types and Nullable<T> types give null. Other value types get their
            // zero-initialised default: for example, typeof(int) gives 0.
            if(!t.IsValueType || Nullable.GetUnderlyingType(t) != null){
                return null;
            }
            return Activator.CreateInstance(t);
        }


        
        public static List<Tuple<string, object>> GetData(this ParsedPackage package) {
            return package.Values.Where(s => !(s.Item2 is Packet)).ToArray().Select(tuple => new Tuple<string, object>(
                tuple.Item1, tuple.Item2
            )).ToList();
        }
        
        
        
        public static List<Tuple<string, Packet>> GetPackets(this ParsedPackage package) {
            return package.Values.Where(s => s.Item2 is Packet).Select(tuple => new Tuple<string, Packet>(
                tuple.Item1, (Packet) tuple.Item2
            )).ToList();
        }
    }
}
