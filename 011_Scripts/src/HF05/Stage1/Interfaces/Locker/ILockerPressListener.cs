/*
 * Callback interface for objects told when a locker is pressed.
 */
using Kraken.Core.Interfaces;

namespace HF05.Stage1.Interfaces.Locker
{
    public interface ILockerPressListener
    {
        void LockerPressed(ILocker locker);
    }
}
