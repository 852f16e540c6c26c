namespace ObjectBuilder.Attributes
{
    using System;

    /// <summary>
    /// Tags the constructor of a scene that reads the scene's objects from its content package
    /// (HF06Scene and HF06TutorialScene). Nothing in the repo reads the tag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class ContentReadingConstructorAttribute : Attribute
    {
        // Nothing Happens - Used to tag constructors
    }
}
