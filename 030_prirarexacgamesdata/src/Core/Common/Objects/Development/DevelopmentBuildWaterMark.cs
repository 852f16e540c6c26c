/*
 * Cycles the hue of the package's "-Text" printer through an HSV shader offset each frame,
 * wrapping back to zero once it passes 1. Dispose releases that shader together with the object.
 */
namespace Core.Common.Objects.Development
{
    using System;
    using Kraken.Core.Assets;
    using Kraken.Core.Assets.PackageData;
    using Kraken.Core.Graphics.Shaders;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Input;
    using Kraken.Core.Layout;
    using Kraken.Core.GameLogic;
    using OpenTK;

    [ObjectTag("DevelopmentBuildWaterMark")]
    public sealed class DevelopmentBuildWaterMark : CustomObject
    {
        private readonly HsvShader _Shader;
        private readonly TextPrinter _Text;

        /// <summary>
        /// Reads and writes only the X component of the shader's HSVOffset, keeping Y and Z as the
        /// constructor set them.
        /// </summary>
        private float Hue
        {
            get => _Shader.HSVOffset.X;
            set => _Shader.HSVOffset = new Vector3(value, _Shader.HSVOffset.Y, _Shader.HSVOffset.Z);
        }

        public DevelopmentBuildWaterMark(ParsedPackage package)
            : base(package, true, false)
        {
            _Shader = new HsvShader { HSVOffset = new Vector3(0.0f, 1, 1) };
            _Text = Get<TextPrinter>(Name + "-Text");
            _Text.SetCustomShader(_Shader);
        }

        public override void Dispose()
        {
            _Text.GetCustomShader().Dispose();
            base.Dispose();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Advances one hue unit per second; at 0.98, a 0.05-second frame gives 1.03, which
            // then resets to exactly 0 rather than 0.03.
            Hue += (float) timeSinceLastUpdate.TotalSeconds;
            if (Hue > 1) Hue = 0;
        }
    }
}
