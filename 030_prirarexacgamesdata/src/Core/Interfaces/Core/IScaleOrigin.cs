namespace Core.Interfaces.Core
{
    using OpenTK;

    /// <summary>
    /// Interface for objects that can specify a scaling origin
    /// </summary>
    public interface IScaleOrigin
    {
        /// <summary>
        /// Gets or sets the  position that is used as an scale origin
        /// </summary>
        Vector2 ScaleOrigin { get; set; }

        /// <summary>
        /// Sets the world origin of the current slot.
        /// </summary>
        /// <param name="worldOrigin">World space position</param>
        void SetWorldScaleOrigin(Vector2 worldOrigin);
    }
}
