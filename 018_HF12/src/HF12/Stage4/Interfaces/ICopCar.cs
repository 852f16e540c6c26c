/*
 * Contracts for a car that can be activated, attempt a ram over a duration, complete it toward a
 * target and return to rest. Its listener gets rest, evaluation and completion events.
 */
using System;
using Core.Interfaces.Core;
using Kraken.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF12.Stage4.Interfaces
{
    public interface ICopCar : INameable, Kraken.Core.Interfaces.IDisposable, IResettable, INotifier<ICopCarListener>
    {
        void SetActive(bool active);
        void SetIdleAudioActive(bool active);
        void RamAttempt(TimeSpan duration);
        void CompleteRam(Vector2 target);
        void ReturnToRest();
    }

    public interface ICopCarListener
    {
        void OnCopCarReturnedToRest();
        void OnCopCarRamEvaluate();
        void OnCopCarRamComplete();
    }
}
