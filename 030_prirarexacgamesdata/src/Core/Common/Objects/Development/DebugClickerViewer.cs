/*
 * Shows a square marker that fades and grows wherever the mouse is pressed. It is active only when
 * the INI "Development" value parses as true and the current game mode is one of the package's
 * supported modes. The constructor decides once whether to hook the MousePressed event. Each press
 * resets the marker and starts two tweens, and Dispose disposes the tweener and unhooks the
 * handler.
 */
namespace Core.Common.Objects.Development
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Kraken.Core.Assets;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Events;
    using Kraken.Core.Graphics.Glide;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.GameLogic;
    using static Kraken.Core.GameLogic.GameCore;
    using OpenTK;

    /// <summary>
    /// Class DebugClickerViewer. Inheritance CustomObject
    /// </summary>
    [ObjectTag("DebugClickViewer")]
    public sealed class DebugClickerViewer : CustomObject
    {
        /// <summary>
        /// The _ last touch location sprite.
        /// </summary>
        private readonly Sprite _LastTouchLocationSprite;
        private readonly bool _Development;
        /// <summary>
        /// The _ tweener.
        /// </summary>
        private readonly Tweener _Tweener = new Tweener();
        /// <summary>
        /// Initializes a new instance of the <see cref="DebugClickerViewer"/> class.
        /// </summary>
        /// <param name="package">The package.</param>
        public DebugClickerViewer(ParsedPackage package)
            : base(package, true, false)
        {
            // A missing key, a non-string value, an unparsable string or "false" all leave
            // development mode off.
            _Development = DataManager.GetINIValue("Development") is string val && bool.TryParse(val, out bool bVal) && bVal;

            // A sprite named Name + "-TouchSprite" in the package is used first; the white-pixel
            // fallback below is built only when that lookup returns null.
            _LastTouchLocationSprite = Get<Sprite>(Name + "-TouchSprite");

            if (_LastTouchLocationSprite == null)
            {
                // The fallback is a 40x40 square with rotation and scale origins at its centre
                // (20, 20) and the top Z so it draws over everything; it stays fully transparent
                // until the first press.
                _LastTouchLocationSprite = new Sprite(TextureManager.GetWhitePixel())
                {
                    Size = new Vector2(40, 40),
                    Z = int.MaxValue,
                    Visible = true,
                    RotationOrigin = new Vector2(20, 20),
                    ScaleOrigin = new Vector2(20, 20),
                    Alpha = 0
                };
                AddSprite(_LastTouchLocationSprite);
            }

            // Without a SupportedGameModes array, the marker is active in DESKTOP mode only.
            var supportedGameModes = package.TryGetArray<GameMode>("SupportedGameModes", out var modes) ? modes.ToList() : new List<GameMode> { GameMode.DESKTOP };

            if(_Development && supportedGameModes.Any(s => s == CurrentGameMode))
                EventsService.HookEvent(Defined.Input.MousePressed, OnScreenPressed);
            else
                _LastTouchLocationSprite.Visible = false;
        }

        private void OnScreenPressed(object data)
        {
            _LastTouchLocationSprite.Alpha = 1;
            _LastTouchLocationSprite.Scale = 0;
            _LastTouchLocationSprite.Rotation = 0;

            // Alpha fades from 1 to 0 over 5, while scale pops from 0 to 1 over 0.5 with a BackOut
            // overshoot; both tweens start even when the data below carries no position.
            _Tweener.Tween(_LastTouchLocationSprite, new {Alpha = 0.0f}, 5);
            _Tweener.Tween(_LastTouchLocationSprite, new {ScaleX = 1, ScaleY = 1}, .5f).Ease(Ease.BackOut);

            if(!(data is object[] objs))
                return;

            // The first two elements must be boxed floats, because these casts unbox them
            // directly.
            var x = (float)objs[0];
            var y = (float)objs[1];

            // Centres the marker on the press point: for a sprite 40 wide and 40 tall, a press at
            // (100, 60) places it at (80, 40).
            x -= _LastTouchLocationSprite.Width/2;
            y -= _LastTouchLocationSprite.Height/2;

            _LastTouchLocationSprite.Position = new Vector2(x, y);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _Tweener.Dispose();
            // Unhooks the same method group that the constructor hooked; this also runs when the
            // constructor never hooked it.
            EventsService.UnHookEvent(Defined.Input.MousePressed, OnScreenPressed);
        }
    }
}
