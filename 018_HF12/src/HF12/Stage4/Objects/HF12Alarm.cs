/*
 * Drives a set of alarm sprites that pulse in sequence. The constructor collects every child
 * sprite and stretches the ones whose names end in "Left" or "Right" to the height of the screen
 * container, mirroring the right ones and tinting the left ones. Start loops a staggered alpha
 * tween on each sprite. Stop cancels those loops and fades each sprite out before hiding it, and
 * _Playing records which of the two ran last.
 */
using HeistCore.Interfaces.Alarm;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using System;
using System.Collections.Generic;
using Kraken.Core.Graphics.Glide;

namespace HF12.Stage4.Objects
{
    [ObjectTag("HF12Alarm")]
    public sealed class HF12Alarm : CustomObject, IAlarm
    {
        private readonly List<Sprite> _AlarmSprites;
        private bool _Playing;
        private readonly Tweener _Tweener = new Tweener();
        private readonly float _FlashDuration;

        public HF12Alarm(ParsedPackage package)
            : base(package, true, false)
        {
            this._AlarmSprites = this.GetAll<Sprite>();
            foreach (var sprite in this._AlarmSprites)
            {
                if (sprite.Name.EndsWith("Left"))
                {
                    sprite.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
                    // Left sprites get a hue offset that is the negated conversion of paint hue
                    // 149, with saturation and value offsets of 1.
                    sprite.SetCustomShader(new HsvShader() { HSVOffset = new OpenTK.Vector3(-Core.Common.Helper.ConversionMethods.PaintHueToHsvHue(149f), 1, 1) });
                }
                else if (sprite.Name.EndsWith("Right"))
                {
                    // A ScaleX of -1 mirrors the right sprite horizontally.
                    sprite.ScaleX = -1;
                    sprite.ScaleY = Container.GetContainerByName("ScreenContainer").Height;
                }
            }

            float temp;
            // Falls back to 0.5 seconds when the package has no FlashDuration value.
            this._FlashDuration = package.TryGetValue<float>("FlashDuration", out temp) ? temp : 0.5f;
        }
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            return;
        }

        public override void Dispose()
        {
            base.Dispose();
            this._AlarmSprites.Clear();
            this._Tweener.Dispose();
        }


        public void Start()
        {
            this._Playing = true;

            for (var i = 0; i < this._AlarmSprites.Count; i++)
            {
                var sprite = this._AlarmSprites[i];
                // Each loop is delayed by index × duration, so with 0.5 s sprite 0 starts at 0 s,
                // sprite 1 at 0.5 s and sprite 2 at 1 s. Reflect then brings each sprite's alpha
                // back down after it reaches 1.
                this._Tweener.Tween(sprite, new { Alpha = 1f }, this._FlashDuration, delay: i * this._FlashDuration).Repeat().Reflect();
                sprite.Visible = true;
            }

        }

        public void Stop()
        {
            this._Playing = false;

            foreach (var sprite in this._AlarmSprites)
            {
                // The looping tween is cancelled first so it cannot fight the fade-out, and the
                // sprite is hidden only once alpha reaches 0.
                this._Tweener.TargetCancel(sprite);
                this._Tweener.Tween(sprite, new { Alpha = 0f }, this._FlashDuration).OnComplete(() => sprite.Visible = false);
            }
        }

        public bool IsPlaying()
        {
            return this._Playing;
        }
    }
}
