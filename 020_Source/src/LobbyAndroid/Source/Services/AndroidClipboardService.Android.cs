using Android.App;
using Android.Content;
using Kraken.Android;

namespace LobbyAndroid.Source.Services
{
    /// <summary>
    /// The device half of the clipboard service: reads and writes the Android clipboard
    /// </summary>
    public partial class AndroidClipboardService
    {
        /// <summary>
        /// Looked up from the activity singleton on every access.
        /// </summary>
        private static ClipboardManager Clipboard =>
            (ClipboardManager) (KrakenActivity.GetSingleton() as Context).GetSystemService(Context.ClipboardService);

        private string GetTextInternal()
        {
            // A null clipboard text becomes an empty string, so callers never get null.
            return Clipboard.Text ?? string.Empty;
        }

        public void SetText(string text)
        {
            Clipboard.Text = text;
        }
    }
}
