/*
 * Fakes motion through a tunnel with nested, shrinking copies of one template sprite. Each update
 * the first copy grows by Speed, and every later copy takes a fixed fraction of the one before it,
 * so the whole set zooms together.
 */
using System;
using System.Collections.Generic;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace HF11.Stage2.Objects
{
    [ObjectTag("HF11F1Tunnel")]
    public class F1Tunnel : CustomObject
    {
        private readonly List<Sprite> _TunnelImages = new List<Sprite>();
        private readonly Vector2 _Speed;

        private readonly float _MaxScale;
        private readonly float _ScaleIncrement;

        public F1Tunnel(ParsedPackage package) : base(package, true)
        {
            var template = Get<Sprite>(Name + "-Template");

            _MaxScale = package.TryGetValue("MaxScale", out float newMax) ? newMax : 10f;
            _ScaleIncrement = package.TryGetValue("ScaleIncrement", out float newInc) ? newInc : 0.6f;
            _Speed = GetValue<Vector2>("Speed");
            var z = LayoutOrders.GetZValue(GetValue<string>("MaxZ"));
            var origin = GetValue<Vector2>("ScaleOrigin");
            
            // Each copy is 0.6 times the previous one until X is no longer above 0.01. That gives
            // ten copies, from 1 down to about 0.0101, each placed one Z step lower.
            Vector2 orginalScale = Vector2.One;
            while (orginalScale.X > 0.01f)
            {
                var img = (Sprite) template.Copy();
                img.Z = z;
                
                img.ScaleX = orginalScale.X;
                img.ScaleY = orginalScale.Y;
                img.ScaleOrigin = origin;
                img.Visible = true;
                AddSprite(img);

                _TunnelImages.Add(img);
                orginalScale = orginalScale * 0.6f;
                z--;
            }
        }

        public override bool CanUpdate() => base.CanUpdate() && Visible;

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Only the first copy's scale carries over between updates; all the others are
            // recomputed from it.
            var original = _TunnelImages[0];
            var scale = new Vector2(original.ScaleX, original.ScaleY);
            scale = scale + (_Speed * (float) timeSinceLastUpdate.TotalSeconds);
            for (int i = 0; i < _TunnelImages.Count; i++)
            {
                var img = _TunnelImages[i];
                // A scale past MaxScale folds back by ScaleIncrement, so with MaxScale 10 and 0.6,
                // a copy that grows to 10.2 becomes 6.12. ScaleIncrement must lie between 0 and 1
                // for this loop to end.
                while (scale.X > _MaxScale)
                {
                    scale = scale * _ScaleIncrement;
                }
                img.ScaleX = scale.X;
                img.ScaleY = scale.Y;
                scale = scale * _ScaleIncrement;
            }
        }
    }
}
