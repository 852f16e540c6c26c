namespace Core.Common.Attributes.Heist
{
    using System;
    using System.Runtime.CompilerServices;

    /// <inheritdoc />
    /// <summary>
    /// Tag properties that are available for modification in heist states.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EditableAttribute : Attribute
    {
        /// <summary>
        /// Stored as text, so any parsing and Min/Max range check fall to the reader.
        /// </summary>
        public string Value;

        public string Min;

        public string Max;

        public string Description;
    }
}
