/*
 * Platform clipboard: text is read asynchronously as a Task and written synchronously.
 */
using System.Threading.Tasks;

namespace Core.Interfaces.Platform.Services
{
    public interface IClipboardService
    {
        Task<string> GetTextAsync();
        void SetText(string text);
    }
}
