/*
 * Contract for an object that applies frame data to an animation frame.
 */
using Kraken.Core;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

namespace HF12.Stage3.Interfaces
{
    public interface IAnimFrameData : INameable, IDisposable
    {
        void SetFrameData(AnimSprite anim, int frameIndex);
    }
}
