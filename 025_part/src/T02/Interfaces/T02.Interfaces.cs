/*
 * Contract for rain particles that a controller clones, positions, starts and advances each frame
 * until they report complete.
 */
using System;
using OpenTK;

namespace T02.Interfaces
{
    public interface IRainParticle
    {
        bool Repeat { set; }
        bool Complete { get; }
        void StartAnimation();
        void Animate(TimeSpan timeSinceUpdate);
        IRainParticle Clone();
        void SetSpawnOffset(Vector2 offset);
    }
}
