/*
 * Applies an HSV shader to a visible sprite and schedules a timed callback that clears the custom
 * shader after the duration. A hidden sprite is left unchanged and null is returned.
 */
using System;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;

namespace Core.Common.Helper
{
    public static class SpriteExtensions
    {
        public static TimedCallback ApplyTimedShader(Sprite sprite, HsvShader shader, TimeSpan duration, string callbackGroup = "SpriteExtensions_ApplyTimedShader_Callbacks")
        {
            if (!sprite.Visible)
            {
                return null;
            }
            
            sprite.SetCustomShader(shader);

            return new TimedCallback(duration, () => sprite.SetCustomShader(null), callbackGroup);
        }
    }
}
