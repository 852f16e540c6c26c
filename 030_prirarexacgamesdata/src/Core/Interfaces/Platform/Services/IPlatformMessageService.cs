/*
 * Platform message display, with a long and a short variant.
 */
namespace Core.Interfaces.Platform.Services
{
    public interface IPlatformMessageService
    {
        void LongMessage(string message);
        void ShortMessage(string message);
    }
}
