/*
 * Pops up a coin and a value label at a given position. Both scale in from zero, stay for two
 * seconds, then shrink and hide while their anchor slides up. Each call re-centres the anchor on
 * the position and reuses the same two sprites.
 */
using System;
using System.Collections.Generic;
using Core.Common.Helper;
using HeistCore.Interfaces.WinDisplay;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF05.Stage1.Objects
{
    [ObjectTag("HF05ValueCreator")]
    public sealed class HF05ValueCreator : CustomObject, IValueCreator
    {
        private readonly float _ScaleTime;
        private Anchor _ValueAnchor;

        private readonly Tweener _Tweener = new Tweener(true);
        private readonly AnimSprite _CoinAnim;
        private readonly TextPrinter _ValueText;
        private readonly float _MoveUpBy;

        public HF05ValueCreator(ParsedPackage package)
            : base(package, true, false)
        {
            _ScaleTime = GetValue<float>("ScaleTime");

            var sprites = new List<Sprite>();
            sprites.AddRange(GetAll<Sprite>());
            sprites.AddRange(GetAll<AnimSprite>());

            _CoinAnim = Get<AnimSprite>("HF05CoinAnim");
            _ValueText = Get<TextPrinter>("HF05ValueText");

            _MoveUpBy = GetValue<float>("MoveUpBy");
        }


        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public void Create(long value, Vector2 position, int z)
        {
            _ValueAnchor = Anchor.GetAnchorByName("HF05WinValueAnchor", true);
            _ValueText.Text = $"{value}";

            // Half the combined width of coin and text, including their X offsets; coin width 40
            // and text width 60, with offsets 0 and 10, give 55.
            float width = _CoinAnim.Width * 0.5f + _CoinAnim.Offset.X * 0.5f + _ValueText.Width * 0.5f + _ValueText.Offset.X * 0.5f;
            // Converts position to an offset under the parent anchor and shifts it left by half
            // that width, 27.5 in the example, to centre the pair.
            _ValueAnchor.Offset = position - _ValueAnchor.ParentAnchor.GetAbsolutePosition() - new Vector2(width * 0.5f, 0);

            // Scaling around position makes both grow from and shrink toward the given point.
            _ValueText.SetWorldScaleOrigin(position);
            _CoinAnim.SetWorldScaleOrigin(position);

            _ValueText.Scale = 0;
            _CoinAnim.Scale = 0;

            _ValueText.Alpha = 1;
            _CoinAnim.Alpha = 1;

            _CoinAnim.Visible = true;
            _ValueText.Visible = true;

            _Tweener.Tween(_ValueText, new {Scale = 1f, Alpha = 1f}, 0.5f);
            // Only the coin tween's completion schedules the hold, since both tweens share the
            // same 0.5 s duration.
            _Tweener.Tween(_CoinAnim, new {Scale = 1f, Alpha = 1f}, 0.5f).OnComplete(() =>
                {
                    new TimedCallback(TimeSpan.FromSeconds(2), () =>
                    {
                        _Tweener.Tween(_ValueText, new {Scale = 0f}, 0.5f);
                        _Tweener.Tween(_CoinAnim, new {Scale = 0f}, 0.5f).OnComplete(() =>
                        {
                            _CoinAnim.Visible = false;
                            _ValueText.Visible = false;
                        });

                        // Runs alongside the shrink, lifting the pair by MoveUpBy over the same
                        // 0.5 s.
                        _Tweener.Tween(_ValueAnchor, new {Offset = _ValueAnchor.Offset - new Vector2(0, _MoveUpBy)}, 0.5f);
                    });
                }
            );
        }

        public override void Dispose()
        {
            _Tweener.Dispose();
            base.Dispose();
        }
    }
}
