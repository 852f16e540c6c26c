/*
 * Holds one shared, process-wide dictionary that maps a string key to a string-and-Type pair.
 */
using System;
using System.Collections.Generic;

namespace Kraken.Core.Assets.PackageData {
    public class PackageEnvironmentals {
        public static Dictionary<string, Tuple<string, Type>> Environmentals = new Dictionary<string, Tuple<string, Type>>();
    }
}
