/*
 * Full-area black overlay for fades. Initialise must run before StartFade, because StartFade
 * tweens the sprite that Initialise creates. StartFade fades to black over half the time, calls
 * onCover while the screen is fully black, then fades back over the other half and calls
 * onComplete.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace Core.Common.Scenes
{
    public sealed class FadeScene : Scene
    {
        private Sprite _FadeSprite;

        public FadeScene() : base("FadeScene", true)
        {

        }

        public void Initialise(Vector2 offset, Vector2 dimensions)
        {
            // A single black pixel stretched over the given area, starting fully transparent.
            var sprite = new Sprite(LayoutOrders.GetZValue("ScreenFade"), TextureManager.GetBlackPixel())
            {
                Position = offset,
                Size = dimensions,
                Alpha = 0f,
                Visible = true
            };
            _FadeSprite = sprite;

            AddObjectToScene(sprite);
        }

        public void StartFade(Action onCover, Action onComplete, TimeSpan fadeTime)
        {
            // Each half gets half the time: a 1 s fade is 0.5 s in and 0.5 s out.
            Tweener.Global.Tween(_FadeSprite, new { Alpha = 1f }, (float)fadeTime.TotalSeconds / 2)
                .OnComplete(() =>
                {
                    onCover?.Invoke();
                    Tweener.Global.Tween(_FadeSprite, new { Alpha = 0f }, (float)fadeTime.TotalSeconds / 2)
                        .OnComplete(() =>
                        {
                            onComplete?.Invoke();
                        });
                });
        }

        public override void Update(TimeSpan timeSinceLastUpdate) { }
    }
}
