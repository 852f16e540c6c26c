using System;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// Names the custom object class that a package's "ObjectType" value creates
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ObjectTagAttribute : Attribute
    {
        /// <summary>
        /// Compared with a package's ObjectType value. Inherited = false, so each subclass needs
        /// its own tag.
        /// </summary>
        public string Tag { get; }

        public ObjectTagAttribute(string tag)
        {
            Tag = tag;
        }
    }
}
