namespace Core.Common.Attributes.Heist
{
    using System;

    /// <inheritdoc />
    /// <summary>
    /// Tag this state by applying this attribute if it must not be skipped or jumped 
    /// to during a game heist
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UnSkippableAttribute : Attribute
    {
        // Nothing Happens - Used to tag classes
    }
}
