namespace Core.Interfaces.Core
{
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Interfaces;
    using OpenTK;

    /// <summary>
    /// Defines an interface for Frame Data
    /// </summary>
    public interface IAnimFrameData : INameable, IDisposable
    {
        /// <summary>
        /// Sets the animation
        /// </summary>
        /// <param name="anim">The targeted animation</param>
        void SetAnim(AnimSprite anim);


        /// <summary>
        /// Sets FrameData
        /// </summary>
        void SetFrameData();

        /// <summary>
        /// Sets FrameData
        /// </summary>
        /// <param name="anim">The targeted animation</param>
        /// <param name="frameIndex">The frame that is active.</param>
        void SetFrameData(AnimSprite anim, int frameIndex);
    }
}
