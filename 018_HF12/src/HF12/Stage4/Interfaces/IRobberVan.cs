/*
 * Contract for a van that can be activated, accelerated by an amount over a duration, told to
 * ignore acceleration, and hit. It exposes its position and remaining distance.
 */
using Kraken.Core;
using System;
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF12.Stage4.Interfaces
{
    public interface IRobberVan : INameable, Kraken.Core.Interfaces.IDisposable, IResettable
    {
        void SetActive(bool active);
        void SetIdleAudioActive(bool active);
        void Accelerate(float amount, TimeSpan duration);
        void IgnoreAcceleration(bool ignore);

        void Hit();

        float DistanceToMax { get; }
        Vector2 GetPosition { get; }
    }
}
