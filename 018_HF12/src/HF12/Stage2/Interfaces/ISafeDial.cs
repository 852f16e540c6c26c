/*
 * Contracts for a rotatable dial with a valid direction, fail timing, highlight and attempt
 * feedback. They also cover its listener, which receives press, rotate, release and fail-recovery
 * events naming the dial.
 */
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Kraken.Core;
using Kraken.Core.Interfaces;

namespace HF12.Stage2.Interfaces
{
    public interface ISafeDial : INameable, IDisposable, IVisible, IEnable, IResettable, INotifier<ISafeDialListener>
    {
        double Rotation { get; set; }
        int Direction { get; }
        float FailSeconds { get; set; }

        void SetValidDirection(int direction);
        void Highlight(bool active);
        void SuccessfulAttempt();
        void FailedAttempt();
    }

    public interface ISafeDialListener
    {
        void OnDialPressed(ISafeDial dial);
        void OnDialRotated(ISafeDial dial);
        void OnDialReleased(ISafeDial dial);
        void OnDialFailRecovered(ISafeDial dial);
    }
}
