/*
 * Builds a row of indicator lights from the package's template sprites and lights one of them to
 * mark the current page. Each light is a base, a glow and a glass sprite. Generate must run first.
 * It copies the templates into three parallel lists, where index i in each list belongs to the
 * same light, and it shifts the shared anchor so the row stays centred. SetPageLight then indexes
 * those lists by page number, and the scale members push one value to every sprite in all three
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using Object = Kraken.Core.Object;

namespace PlayerJourney.Popup
{
    [ObjectTag("PlayerJourneyLights")]
    public class PlayerJourneyLights : CustomObject, IScalable, IScaleOrigin
    {
        /// <summary>
        /// Parallel lists: entry i of _Glows, _Bases and _Glasses together form light i. Entry 0
        /// holds the package's template sprites, and later entries are copies added by Generate.
        /// </summary>
        private readonly List<Sprite> _Glows = new List<Sprite>();
        private readonly List<Sprite> _Bases = new List<Sprite>();
        private readonly List<Sprite> _Glasses = new List<Sprite>();
        private readonly float _Distance;
        private readonly Anchor _LightAnchor;
        private readonly int _LightLimit;
        private Vector2 _ScaleOrigin;
        private float _ScaleY;
        private float _ScaleX;
        private float _Scale;

        public PlayerJourneyLights(ParsedPackage package) : base(package, true, false)
        {
            _Glows.Add(Get<Sprite>(Name + "-Glow"));
            _Bases.Add(Get<Sprite>(Name + "-Base"));
            _Glasses.Add(Get<Sprite>(Name + "-Glass"));
            _Distance = GetValue<float>("Distance");
            _LightAnchor = Anchor.GetAnchorByName(Name + "-Anchor");
            _LightLimit = GetValue<int>("LightLimit");
        }

        public void Generate(int amount)
        {
            // Runs amount - 1 times because the template sprites already form the first light. For
            // example, amount 3 adds two copies, giving three lights. An amount of 1 or less adds
            // nothing.
            for (int i = 0; i < amount - 1; i++)
            {
                // The order matters: index 0 is the base, 1 the glow and 2 the glass. The
                // visibility rule and the list additions below rely on these positions.
                var list = new List<Sprite> {(Sprite) _Bases[0].Copy(), (Sprite) _Glows[0].Copy(), (Sprite) _Glasses[0].Copy()};
                for (int j = 0; j < list.Count; j++)
                {
                    Sprite sprite = list[j];
                    sprite.ParentAnchor = _LightAnchor;
                    // Copy i sits (i + 1) spacings right of the light anchor, so with Distance 40
                    // the two copies for amount 3 land at 40 and 80.
                    sprite.Offset = new Vector2(_Distance * (i + 1), 0);
                    sprite.Name = string.Format("{0}_Copy_{1}_{2}", _Bases[0].Name, i, j);
                    // Only the glow copy (j == 1) starts hidden, so new lights appear unlit until
                    // SetPageLight turns one on.
                    sprite.Visible = j != 1;
                    AddSprite(sprite);
                }

                _Bases.Add(list[0]);
                _Glows.Add(list[1]);
                _Glasses.Add(list[2]);

                // Each added light widens the row by Distance, so the anchor moves left by half of
                // that to keep the row centred. With Distance 40 and amount 3, it ends 40 left of
                // where it began.
                var x = _LightAnchor.Offset.X - _Distance / 2;
                _LightAnchor.Offset = new Vector2(x, _LightAnchor.Offset.Y);
            }

            // Width runs from offset 0 to the right edge of the last light, e.g. 80 + base width
            // for three lights at spacing 40.
            Width = _Bases[_Bases.Count - 1].Offset.X + _Bases[0].Width;
            Height = _Bases[0].Height;
        }

        public void SetPageLight(int page)
        {
            // Hides every lit glow and then lights one, so page must be between 0 and the light
            // count - 1. A larger index throws after the others are already hidden.
            foreach (Sprite sprite in _Glows.Where(s => s.Visible))
            {
                sprite.Visible = false;
            }

            _Glows[page].Visible = true;
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            _Bases.Clear();
            _Glows.Clear();
            _Glasses.Clear();
        }

        public float Scale
        {
            get { return _Scale; }
            set
            {
                _Scale = value;
                foreach (var sprite in _Bases)
                {
                    sprite.Scale = _Scale;
                }

                foreach (var sprite in _Glasses)
                {
                    sprite.Scale = _Scale;
                }

                foreach (var sprite in _Glows)
                {
                    sprite.Scale = _Scale;
                }
            }
        }

        public float ScaleX
        {
            get { return _ScaleX; }
            set
            {
                _ScaleX = value;
                foreach (var sprite in _Bases)
                {
                    sprite.ScaleX = _ScaleX;
                }

                foreach (var sprite in _Glasses)
                {
                    sprite.ScaleX = _ScaleX;
                }

                foreach (var sprite in _Glows)
                {
                    sprite.ScaleX = _ScaleX;
                }
            }
        }

        public float ScaleY
        {
            get { return _ScaleY; }
            set
            {
                _ScaleY = value;
                foreach (var sprite in _Bases)
                {
                    sprite.ScaleY = _ScaleY;
                }

                foreach (var sprite in _Glasses)
                {
                    sprite.ScaleY = _ScaleY;
                }

                foreach (var glow in _Glows)
                {
                    glow.ScaleY = _ScaleY;
                }
            }
        }

        public Vector2 ScaleOrigin
        {
            get { return _ScaleOrigin; }
            set
            {
                _ScaleOrigin = value;
                foreach (var sprite in _Bases)
                {
                    sprite.ScaleOrigin = _ScaleOrigin;
                }

                foreach (var sprite in _Glasses)
                {
                    sprite.ScaleOrigin = _ScaleOrigin;
                }

                foreach (var sprite in _Glows)
                {
                    sprite.ScaleOrigin = _ScaleOrigin;
                }
            }
        }

        /// <summary>
        /// The ScaleOrigin setter already assigns the origin to each sprite. Each sprite then also
        /// applies it as a world-space origin.
        /// </summary>
        public void SetWorldScaleOrigin(Vector2 worldOrigin)
        {
            ScaleOrigin = worldOrigin;
            foreach (var sprite in _Bases)
            {
                sprite.SetWorldScaleOrigin(worldOrigin);
            }

            foreach (var sprite in _Glasses)
            {
                sprite.SetWorldScaleOrigin(worldOrigin);
            }

            foreach (var sprite in _Glows)
            {
                sprite.SetWorldScaleOrigin(worldOrigin);
            }
        }
    }
}
