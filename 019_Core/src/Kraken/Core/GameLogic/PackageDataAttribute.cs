using System;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// Marks a field or property of a custom object that is filled from the object's package value of the same name
    /// (or of the given name, or of one of the aliases)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class PackageDataAttribute : Attribute
    {
        public string Name { get; }

        /// <summary>
        /// Extra package value names that also fill this member.
        /// </summary>
        public string[] Alias { get; set; }

        /// <summary>
        /// Null by default, in which case the member's own name is the key.
        /// </summary>
        public PackageDataAttribute(string name = null)
        {
            Name = name;
        }
    }
}
