namespace Core.Interfaces.Core.Input
{
    /// <summary>
    /// A simple interface containing a method to indirectly disable an object from updating or processing input. <see cref="IUpdateable.Enabled"/>
    /// Setting an objects state directly can cause the object to be incorrectly initialised
    /// </summary>
    public interface IEnable
    {
        /// <summary>
        ///  Sets the enabled state for the object
        /// </summary>
        /// <param name="toEnable">True to enable</param>
        void SetEnabled(bool toEnable);
    }
}
