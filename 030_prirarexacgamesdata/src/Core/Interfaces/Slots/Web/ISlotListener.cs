/*
 * Base slot listener; each subtype inherits this error callback.
 */
namespace Core.Interfaces.Slots.Web
{
    public interface ISlotListener
    {
        void OnErrorOccured();
    }
}
