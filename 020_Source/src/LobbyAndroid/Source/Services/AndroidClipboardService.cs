/*
 * Answers clipboard reads by running GetTextInternal synchronously and returning its result as an
 * already-completed task.
 */
using Android.App;
using System.Threading.Tasks;

namespace LobbyAndroid.Source.Services
{
    public partial class AndroidClipboardService : Core.Interfaces.Platform.Services.IClipboardService
    {
        public Task<string> GetTextAsync()
        {
            return Task.FromResult(GetTextInternal());
        }
    }
}
