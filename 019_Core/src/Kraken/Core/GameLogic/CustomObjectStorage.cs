using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kraken.Core.Layout;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// Maps the [ObjectTag] names of the custom object classes to their types
    /// </summary>
    public static class CustomObjectStorage
    {
        /// <summary>
        /// Tag to class. The first class registered for a tag keeps it, across every Register call.
        /// </summary>
        private static readonly Dictionary<string, Type> _Types = new Dictionary<string, Type>();

        /// <summary>
        /// Finds every [ObjectTag] class of the assemblies and hands each on to the scenes' type map as well
        /// </summary>
        public static void Register(Assembly[] assemblies)
        {
            foreach (Type type in assemblies.Distinct().SelectMany(a => a.GetTypes()))
            {
                ObjectTagAttribute tag = type.GetCustomAttribute<ObjectTagAttribute>(false);
                // The tag must be declared on the class itself, not inherited. Abstract classes
                // are skipped. A later class with an already used tag is skipped without warning.
                if (tag == null || type.IsAbstract || _Types.ContainsKey(tag.Tag)) continue;
                _Types.Add(tag.Tag, type);
                Scene.AddTypeToDictionary(tag.Tag, type);
            }
        }

        /// <summary>
        /// The class registered for the tag, or null
        /// </summary>
        public static Type GetCustomObjectType(string tag)
        {
            return tag != null && _Types.TryGetValue(tag, out Type type) ? type : null;
        }
    }
}
