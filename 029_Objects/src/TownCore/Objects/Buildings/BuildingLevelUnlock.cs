/*
 * Shows the level a building needs before it unlocks, over a background that shimmers. The
 * constructor builds a ShimmerShader from the package settings and attaches it to the background
 * sprite. SetCenter moves every child except the text, and SetUnlockLevel fills the level into the
 * text printer's current text. Dispose detaches the shader before disposing it.
 */
using System;
using System.Linq;
using Core.Common.Helper;
using Core.Common.Objects.Shaders;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Numbers;
using OpenTK;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("BuildingLevelUnlock")]
    public sealed class BuildingLevelUnlock : CustomObject
    {
        /// <summary>
        /// Extra shift from the package, added to every offset passed to SetCenter.
        /// </summary>
        private readonly Vector2 _CenterOffset;

        private Sprite _Background;
        private ShimmerShader _ShimmerShader;

        public BuildingLevelUnlock(ParsedPackage package)
            : base(package, true, false)
        {
            _CenterOffset = GetValue<Vector2>("CenterOffset");
            _Background = Get<Sprite>(Name + "-Background");

            float shimmerThickness = GetValue<float>("ShimmerThickness");
            float shimmerSpeed = GetValue<float>("ShimmerSpeed");
            int shimmerMinTime = GetValue<int>("ShimmerMinTime");
            int shimmerMaxTime = GetValue<int>("ShimmerMaxTime");
            string shimmerTexture = GetValue<string>("ShimmerTexture");

            _ShimmerShader = new ShimmerShader(_Background, shimmerTexture, shimmerThickness, shimmerSpeed, shimmerMinTime, shimmerMaxTime);
            _Background.SetCustomShader(_ShimmerShader);
        }

        public void SetCenter(Vector2 offset)
        {
            // The children are copied to an array before they are changed. Text printers are
            // skipped, so the text does not move. Offsets are added rather than set, so each call
            // shifts the children again. Example: offset (100,50) with _CenterOffset (0,-10) moves
            // each child by (100,40).
            foreach (GameObject gameObject in GetAll<GameObject>().Where(s => !(s is TextPrinter)).ToArray())
            {
                gameObject.Offset += offset + _CenterOffset;
            }
        }

        public void SetUnlockLevel(int level)
        {
            TextPrinter text = Get<TextPrinter>();
            try
            {
                // The current text serves as the format template and is then replaced. "Level {0}"
                // with 12 becomes "Level 12", and a later call has no placeholder left to fill. A
                // template that cannot be formatted empties the text.
                text.Text = string.Format(text.Text, level);
            }
            catch (Exception)
            {
                text.Text = "";
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _Background.SetCustomShader(null);
            _ShimmerShader.Dispose();
        }
    }
}
