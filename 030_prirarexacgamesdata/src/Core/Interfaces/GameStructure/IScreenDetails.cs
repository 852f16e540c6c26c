namespace Core.Interfaces.GameStructure
{
    using System;
    using Kraken.Core.Layout;
    using OpenTK;

    /// <summary>
    /// IScreenDetails, for an implementing of IReadyResource, defines an interface for a reference to the device screen details.
    /// </summary>
    public interface IScreenDetails : Kraken.Core.Interfaces.IDisposable
    {
        /// <summary>
        /// Gets the actual dimensions of the screen.
        /// </summary>
        Vector2 Dimensions { get; }

        /// <summary>
        ///  Gets the screen offset anchor.
        /// </summary>
        Anchor ScreenOffsetAnchor { get; }

        /// <summary>
        /// Gets the screen container.
        /// </summary>
        Container ScreenContainer { get; }

        /// <summary>
        /// Gets the Height Difference of the screen from the TargetDesignHeight
        /// </summary>
        /// <returns>The height Difference from our target-Design-Height</returns>
        float GetDesignTargetHeightDifference();
    }
}
