/*
 * Builds a game object that holds a warning text and a background sprite from a theme. On each
 * update it hands itself and the elapsed time to an optional caller-supplied behaviour, so any
 * animation or movement is defined outside.
 */
using Kraken.Core.Events;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;

using System;
using OpenTK;

namespace Kraken.Core.SlotTemplate.DevelopmentBuildMessage
{
    public sealed class DevelopmentBuildMessage : GameObject
    {
        private readonly Action<DevelopmentBuildMessage, TimeSpan> _UpdateBehaviour;

        public DevelopmentBuildMessage(DevelopmentBuildMessageTheme theme, Action<DevelopmentBuildMessage, TimeSpan> updateBehaviour = null) : base(false, true)
        {
            _UpdateBehaviour = updateBehaviour;

            Layout.Container textCont;
            var text = theme.Text(out textCont);
            // The text is set only if the theme returned a printer.
            if (text != null)
                text.Text = ("Development Build\n Do Not Deploy!");
            AddSprite(text);

            AddSprite(theme.Background());
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _UpdateBehaviour?.Invoke(this, timeSinceLastUpdate);
        }
    }
}
