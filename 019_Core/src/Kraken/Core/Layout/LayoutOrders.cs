/*
 * Builds a table of z values from a comma-separated ordering list in an XML file and answers
 * lookups by layer name, with an optional small offset. Init must run first; until then GetZValue
 * finds nothing and returns int.MaxValue.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Layout
{
    /// <summary>
    /// Helper class to manages z orders for use by the Layout system
    /// </summary>
    public static class LayoutOrders
    {
        private static readonly Dictionary<string, int> _ZOrders = new Dictionary<string, int>();
        /// <summary>
        /// Step between consecutive layers, and also the cap on the @ offset in GetZValue.
        /// </summary>
        private static int _Difference;

        /// <summary>
        /// Loads a given specific z order file
        /// </summary>
        public static void Init(string directory, string name)
        {
            _ZOrders.Clear();
            // The file must register an element whose ReferenceName equals name, or the lookup
            // below throws.
            LayoutIo.LoadXML(directory + name + ".xml", true);
            
            //we know it has been loaded from the previous step, so we can use the method directly
            var node = LayoutIo.GetLoadedNode(name);
            _Difference = 5;
            // A non-numeric Difference makes TryParse set the step to 0, giving every layer z 0.
            if(node.Attribute("Difference") != null)
                int.TryParse(node.Attribute("Difference").Value, out _Difference);

            var split = node.Value.Split(',');
            var cur = 0;
            foreach(var zVal in split)
            {
                var val = zVal.Trim();

                // An entry such as Reel[1-3] expands to Reel1, Reel2 and Reel3; with step 5 after
                // one plain entry (cur 5) they get 10, 15 and 20. An optional third part is a
                // format applied to i, so Reel[1-2-R{0}] gives R1 and R2.
                if(val.Contains("[") && val.Contains("]"))
                {
                    var name2 = val.Split(new[] {'['}, StringSplitOptions.RemoveEmptyEntries)[0];
                    
                    var bin = val.IndexOf("[", StringComparison.Ordinal);
                    var ein = val.IndexOf("]", StringComparison.Ordinal);

                    if(ein > bin)
                    {
                        var nums = val.Substring(bin+1, ein-bin-1).Split(new[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
                        if(nums.Length >= 2)
                        {
                            int.TryParse(nums[0], out var upper);
                            int.TryParse(nums[1], out var lower);
                            
                            // The range must ascend, so Reel[3-3] adds nothing.
                            if(upper < lower)
                            {
                                var format = nums.Length > 2 ? nums[2] : null;
                                for(var i = upper; i <= lower; i++)
                                {
                                    var name3 = $"{name2}{i}";
                                    var zVal2 = cur += _Difference;
                                    if(!string.IsNullOrEmpty(format))
                                        name3 = string.Format(format, i);
                                
                                    _ZOrders.Add(name3, zVal2);
                                }
                            }
                        }
                    }
                }
                else
                {
                    _ZOrders.Add(val, cur += _Difference);
                }
            }
        }

        /// <summary>
        /// Attempts to acquire the Z value for a given configured z order id 
        /// </summary>
        /// <param name="layer">The id for the required z value</param>
        public static int GetZValue(string layer)
        {
            // For name@n, n is added to the base z but capped at the step. With Reel2 at 15 and
            // step 5, Reel2@3 gives 18 and Reel2@9 gives 20, and a non-numeric n is ignored.
            var split = layer.Split(new[] {'@'}, StringSplitOptions.RemoveEmptyEntries);
            layer = split[0];
            
            if(!_ZOrders.ContainsKey(layer))
            {
                Logger.Log(Logger.LogType.ERROR, "Z value " + layer + " does not exist");
                return int.MaxValue;
            }

            var zVal = _ZOrders[layer];
            if(split.Length > 1 && int.TryParse(split[1], out var sub))
            {
                zVal += Math.Min(sub, _Difference);
            }
            return zVal;
        }
    }
}
