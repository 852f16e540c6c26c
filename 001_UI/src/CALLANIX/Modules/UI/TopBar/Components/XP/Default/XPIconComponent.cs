/*
 * Adds a shimmer to the child sprite named by the object's name plus "-XPIcon". The constructor
 * reads thickness, speed, minimum and maximum times and a texture name from the package. It then
 * builds a ShimmerShader for that sprite and sets it as the sprite's custom shader.
 */
using Core.Common.Objects.Shaders;
using Core.Common.Scenes;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using System;

namespace CALLANIX.Modules.UI.TopBar.Components.XP.Default
{
    [ObjectTag("XPIcon")]
    public class XPIcon : CustomObject
    {
        private readonly Sprite _Icon;
        private readonly ShimmerShader _ShimmerShader;
        public XPIcon(ParsedPackage package) : base(package, true, false)
        {
            _Icon = Get<Sprite>(Name + "-XPIcon");

            var shimmerThickness = GetValue<float>("ShimmerThickness");
            var shimmerSpeed = GetValue<float>("ShimmerSpeed");
            // The minimum and maximum times are read as integers, while thickness and speed are
            // floats.
            var shimmerMinTime = GetValue<int>("ShimmerMinTime");
            var shimmerMaxTime = GetValue<int>("ShimmerMaxTime");
            var shimmerTexture = GetValue<string>("ShimmerTexture");

            _ShimmerShader = new ShimmerShader(_Icon, shimmerTexture, shimmerThickness, shimmerSpeed, shimmerMinTime, shimmerMaxTime);
            _Icon.SetCustomShader(_ShimmerShader);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
