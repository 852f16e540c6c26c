/*
 * Wraps a package Button with its own unpressed and pressed sprites and exposes its release as a
 * plain Action. The constructor assigns both sprites to the lit states and forwards releases to
 * OnReleased. It also starts every glint effect found in the package immediately. SetEnabled only
 * toggles the button's input.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Core.Effects;
using JetBrains.Annotations;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;

namespace CALLANIX.Modules.UI.TopBar.Components.SideBar
{
    [ObjectTag("HiRollerButton")]
    public sealed class HiRollerButton : CustomObject
    {
        private readonly Button _Button;

        public Action OnReleased { get; set; }

        [NotNull]
        private readonly List<IGlint> _Glints = new List<IGlint>();

        public HiRollerButton([NotNull] ParsedPackage package) : base(package, true, false)
        {
            var unpressedSprite = Get<Kraken.Core.Graphics.Sprites.Sprite>(Name + "-HiRollerUnpressed");
            var pressedSprite = Get<Kraken.Core.Graphics.Sprites.Sprite>(Name + "-HiRollerPressed");

            _Button = Get<Button>();

            _Button.SetSprite(Button.ButtonSprites.LIT, unpressedSprite);
            _Button.SetSprite(Button.ButtonSprites.LIT_PRESSED, pressedSprite);

            _Button.OnRelease += OnButtonReleased;

            // The glints are copied into a list and started once here; nothing in this class stops
            // them.
            _Glints.AddRange(GetAll<IGlint>());

            foreach (var glint in _Glints)
            {
                glint.Start();
            }
        }

        private void OnButtonReleased([NotNull] ClickableObject obj)
        {
            // A release is dropped when OnReleased has no subscriber.
            OnReleased?.Invoke();
        }

        public void SetEnabled(Boolean enabled)
        {
            _Button.InputEnabled = enabled;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Do nothing.
        }
    }
}
