/*
 * Scrolls a strip of sprites toward smaller X as an endless loop. On each active Update the first
 * sprite moves by the normal or fast speed, and every following sprite is lined up edge to edge
 * behind it using the scaled width. Once the first sprite has passed fully beyond zero, it is
 * placed after the last one and moved to the end of the list. List order therefore matches
 * left-to-right order on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HF12.Stage4.Interfaces;
using Kraken.Core.GameLogic;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Layout;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Kraken.Core.Language;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites.Effects;

namespace HF12.Stage4.Objects
{
    [ObjectTag("HF12ScrollingSprites")]
    public class HF12ScrollingSprites : CustomObject, IScrollingSprite
    {
        readonly List<Sprite> _Sprites;
        bool _Active;
        bool _FastMode;

        #region Parameters
        [PackageData(Alias = new[] { "MoveSpeed" })]
        float _MoveSpeed;

        [PackageData(Alias = new[] { "FastMoveSpeed" })]
        float _FastMoveSpeed;

        [PackageData(Alias = new[] { "Direction" })]
        int _Direction;

        [PackageData(Alias = new[] { "SpriteScaleFactor" })]
        float _ScaleFactor;
        #endregion

        public HF12ScrollingSprites(ParsedPackage package) : base(package)
        {
            // The initial chain follows the order in which GetAll returns the sprites.
            _Sprites = GetAll<Sprite>().ToList();
        }

        public void SetActive(bool active)
        {
            _Active = active;
        }

        public void SetFastMode(bool active)
        {
            _FastMode = active;
        }

        private  bool IsOutOFBounds(Sprite sprite)
        {
            // A sprite counts as gone when its offset is at or below minus its scaled width. With
            // a width of 200 and a scale of 1.5, that is X at -300 or less.
            return sprite.Offset.X <= -Math.Abs(sprite.Width * _ScaleFactor);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (!_Active) return;

            _Sprites[0].XOffset -= (_FastMode ? _FastMoveSpeed : _MoveSpeed) * (float)timeSinceLastUpdate.TotalSeconds;


            for (int i = 0; i < _Sprites.Count - 1; i++)
            {
                // Each sprite is placed from the one before it, so only the first needs moving.
                // With the first at -50 and scaled widths of 300, the next two sit at 250 and 550.
                _Sprites[i + 1].XOffset = _Sprites[i].XOffset + _Sprites[i].Width * _ScaleFactor;
            }

            if (!IsOutOFBounds(_Sprites[0])) return;

            var sprite = _Sprites[0];
            // The recycled sprite goes to the end of the list. On the next Update the loop
            // repositions it from the sprite that precedes it.
            sprite.XOffset = _Sprites[_Sprites.Count-1].XOffset + sprite.Width * _ScaleFactor;
            _Sprites.Remove(sprite);
            _Sprites.Add(sprite);
        }
    }
}
