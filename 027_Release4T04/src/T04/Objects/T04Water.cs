/*
 * Gives every child water sprite its own WaterShader, which animates the ripple itself, and
 * disposes those shaders before the object is disposed.
 */
using System;
using System.Linq;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;

namespace T04.Objects
{
    [ObjectTag("T04Water")]
    public sealed class T04Water : CustomObject
    {
        private readonly Sprite[] _WaterSprites;

        public T04Water(ParsedPackage package) : base(package, true, true)
        {
            // Sorting by X makes each sprite's index its left-to-right place, which the shader
            // uses as an x offset so the ripple continues across neighbouring sprites.
            _WaterSprites = GetAll<Sprite>()
                .OrderBy(s => s.X)
                .ToArray();

            for (var i = 0; i < _WaterSprites.Length; i++)
            {
                _WaterSprites[i].SetCustomShader(new WaterShader(_WaterSprites[i].Texture, i));
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Do nothing, the shaders will update for us
        }

        public override void Dispose()
        {
            foreach (var sprite in _WaterSprites)
            {
                sprite.GetCustomShader()
                    .Dispose();

                sprite.SetCustomShader(null);
            }

            base.Dispose();
        }
    }
}
