/*
 * A resizable ForceButton that flips InUse on each press and then calls the toggle callback with
 * itself. The constructor sets InUse to true and then toggles once before the callback is stored.
 * So a new button starts not in use, and no callback fires during construction.
 */
using System;
using Kraken.Core.Input;
using OpenTK;

namespace Kraken.Core.SlotTemplate.ForceController.Buttons
{
    class ForceSettingButton : ForceButton
    {
        public ForceSettingButton(string forcerName, Vector2 size, Action<ForceSettingButton> toggle) : base (forcerName, ForceCategory.None)
        {
            _CurrentSprite.Size = size;
            _TextContainer.Width = _CurrentSprite.Size.X;
            _TextContainer.Height = _CurrentSprite.Size.Y;
            InUse = true;
            ToggleDisplayName(this);
            OnPress += ToggleDisplayName;
            OnToggle = toggle;
        }

        private void ToggleDisplayName(ClickableObject button)
        {
            var b = (ForceButton)button;
            b.InUse = !b.InUse;
            OnToggle?.Invoke(this);
        }

        private Action<ForceSettingButton> OnToggle { get; set; }

    }
}
