/*
 * A pickup coin object, registered under the HF03Coin tag, whose only behaviour is keeping its
 * sprite at the object's position; Update does nothing.
 */
using Core.Interfaces.Core;
using HeistCore.Interfaces.Pickups;
using System;
using Core.Common.Helper;
using Core.Data;
using Core.Interfaces.Core.Input;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using Kraken.Core.Interfaces;

namespace HF03.Stage2.Objects
{
    [ObjectTag("HF03Coin")]
    public sealed class HF03Coin : CustomObject, IPickupable
    {
        private readonly Sprite _Sprite;

        public override Vector2 Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;
                // If Position is set before the constructor body has assigned _Sprite, such as
                // during the base constructor, only the base position is stored.
                if (_Sprite == null)
                {
                    return;
                }
                _Sprite.Position = value;
            }
        }

        public HF03Coin(ParsedPackage package) : base(package, true, false)
        {
            _Sprite = Get<Sprite>();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
