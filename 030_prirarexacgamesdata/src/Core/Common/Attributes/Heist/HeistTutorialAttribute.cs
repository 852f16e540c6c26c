namespace Core.Common.Attributes.Heist
{
    using System;

    /// <inheritdoc />
    [AttributeUsage(AttributeTargets.Property)]
    public class HeistTutorialAttribute : Attribute
    {
        // Nothing Happens - Used to tag properties
    }
}
