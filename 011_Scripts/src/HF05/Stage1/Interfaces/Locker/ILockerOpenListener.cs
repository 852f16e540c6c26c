/*
 * Callback interface for objects told when a locker has opened.
 */
using Kraken.Core.Interfaces;

namespace HF05.Stage1.Interfaces.Locker
{
    public interface ILockerOpenListener
    {
        void LockerOpen(ILocker locker);
    }
}
