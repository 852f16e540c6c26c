/*
 * A GL shader that cuts a soft-edged transparent circle into the texture it draws. The C# side
 * keeps the circle centre, radius and gradient width as properties and uploads them as uniforms in
 * PreDraw each frame. The fragment program clears alpha inside the circle and fades it back in
 * across the gradient band. Outside the circle it keeps the texture's own alpha.
 */
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.GameLogic;
using OpenTK;

namespace WorldMap.Tutorial
{
    public sealed class SpotlightShader : Shader
    {
        public Vector2 Position { get; set; }
        public float Radius { get; set; }
        public float GradientThickness { get; set; }

        /// <summary>
        /// This is half the screen size, negated. On a 1024×768 screen it is (-512,-384), so a
        /// Position of (512,384) reaches the shader as (0,0).
        /// </summary>
        private readonly Vector2 _ShaderOffset;

        public SpotlightShader(float radius, Vector2 position, Vector2 screenDimensions)
        {
            Radius = radius;
            Position = position;
            _ShaderOffset = screenDimensions / -2;
        }

        public override void Update(System.TimeSpan timeSinceUpdate) { }

        public override void PreDraw(IRenderEngine engine)
        {
            // The offset is applied on every upload, so callers keep setting Position in screen
            // coordinates.
            ShaderManager.SetVariable(engine, this, "position", Position.X + _ShaderOffset.X, Position.Y + _ShaderOffset.Y);
            ShaderManager.SetVariable(engine, this, "radius", Radius);
            ShaderManager.SetVariable(engine, this, "gradientThickness", GradientThickness);
        }

        protected override string GetVertexSource()
        {
            return @"
uniform mat4 u_PMatrix;
uniform mat4 u_MVMatrix;
attribute vec4 a_Position;      // Per-vertex position information we will pass in.
attribute vec4 a_Color;         // Per-vertex color information we will pass in.
attribute vec2 a_TexCoordinate; // Per-vertex texture coordinate information we will pass in.
varying vec3 v_Position;        // This will be passed into the fragment shader.
varying vec4 v_Color;           // This will be passed into the fragment shader.
varying vec2 v_TexCoordinate;   // This will be passed into the fragment shader
void main()
{
    v_Position = vec3(u_MVMatrix*a_Position);
    v_Color = a_Color/255.0;
    v_TexCoordinate = a_TexCoordinate;
    gl_Position = u_PMatrix* u_MVMatrix*a_Position;
}
";
        }

        /// <summary>
        /// With radius 100 and gradientThickness 75, the inner edge `diff` is 25. A fragment 10
        /// away has alpha 0. One 62.5 away gives gradientProp 0.5, which eases to 0.5. One 150 away
        /// keeps the texture's alpha. If the radius is 0, `diff` is negative and every fragment
        /// keeps its alpha, so the hole disappears.
        /// </summary>
        protected override string GetFragmentSource()
        {
            string baseSource =
                @"
uniform sampler2D primaryTexture;
uniform vec2 position;
uniform float radius;
uniform float gradientThickness;

varying vec3 v_Position;        // Interpolated position for this fragment.
varying vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
varying vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.
void main()
{
    vec3 pos = vec3(position, v_Position.z);
    float distance = length(pos - v_Position);
    float diff = radius - gradientThickness;
    vec4 sourceColour = texture2D( primaryTexture,v_TexCoordinate) * v_Color;
    float gradientProp = (distance - diff) / gradientThickness;
    gradientProp = gradientProp <= 0.5 ? gradientProp * gradientProp * 2.0 : 1.0 - (--gradientProp) * gradientProp * 2.0; // using QuadInOut easing
    float proportion = distance <= diff ? 0.0 : (distance <= radius ? gradientProp : sourceColour.w);
    sourceColour.w = distance > radius ? sourceColour.w : proportion;
    gl_FragColor = sourceColour;
}
";

            if(GameCore.CurrentGameMode == GameCore.GameMode.IOS
               || GameCore.CurrentGameMode == GameCore.GameMode.ANDROID)
            {
                // GLSL ES fragment shaders need a default float precision, so mobile builds put
                // one in front of the source. Desktop GL keeps the source unchanged.
                baseSource = baseSource.Insert(0, "precision mediump float;\r\n");
            }

            return baseSource;
        }
    }
}
