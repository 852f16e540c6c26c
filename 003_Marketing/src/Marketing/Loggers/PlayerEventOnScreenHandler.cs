/*
 * Shows the latest player event as on-screen text. The constructor builds a 1920x1080 container
 * and a yellow, 60% opaque debug-font TextPrinter scaled by 1.5. Process replaces that printer's
 * text with the event's string only when debug was set.
 */
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;

using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;


#pragma warning disable 1591
namespace Marketing.Loggers
{
    public class PlayerEventOnScreenHandler : IPlayerEventHandler
    {
        private bool _Debug;
        private readonly TextPrinter _LogText;

        public PlayerEventOnScreenHandler(bool debug = false)
        {
            _Debug = debug;

            var Container = new Container("EventTxt-Container", 0, 0, 1920, 1080);
            var font = TextureManager.GetDebugFontAddress();
            var text = new TextPrinter(32767, font)
            {
                TextContainer = Container,
                Visible = true,
                Alpha = 0.6f,
                ScaleX = 1.5f,
                ScaleY = 1.5f,
                Colour = Colour.Yellow
            };

            _LogText = text;
        }

        public void Process(PlayerEvent eventData)
        {
            // With debug off, the printer is still created and visible, but this method never sets
            // its text.
            if (_Debug)
            {
                // Assigning Text replaces the old value rather than appending, so only the most
                // recent event is shown.
                _LogText.Text = eventData.ToString();
            }
        }
    }
}
