/*
 * Recolours a textured sprite by shifting its hue and scaling its saturation and value on the GPU.
 * The vertex shader passes position, colour and texture coordinate through, and the fragment
 * shader does the HSV work only when the HSVActive uniform is set. PreDraw uploads that flag and
 * the offset before each draw. The hash_in and hash_out placeholders are replaced by the base
 * class when it builds the full source.
 */
using OpenTK;

namespace Kraken.Core.Graphics.Shaders
{
    /// <summary>
    /// Shader To Change hue,saturation,value of texture
    /// </summary>
    public class HsvShader : Shader
    {
        /// <summary>
        /// Identity offset: hue plus 0, saturation and value times 1, which leaves every colour
        /// unchanged.
        /// </summary>
        protected Vector3 _OFF = new Vector3(0, 1, 1);
        /// <summary>
        /// X is added to hue, and Y and Z multiply saturation and value. Hue wraps through fract in
        /// hsv2rgb, so X = 0.5 turns red (h 0) into cyan (h 0.5), giving RGB (0, 1, 1).
        /// </summary>
        protected Vector3 _HSVOffset = new Vector3(0, 1, 1);

        public Vector3 HSVOffset
        {
            get { return _HSVOffset; }
            set { _HSVOffset = value; }
        }

        protected override string GetVertexSource()
        {
            return @"
uniform mat4 u_PMatrix; 
uniform mat4 u_MVMatrix;

attribute vec4 a_Position;      // Per-vertex position information we will pass in.
attribute vec4 a_Color;         // Per-vertex color information we will pass in.
attribute vec2 a_TexCoordinate; // Per-vertex texture coordinate information we will pass in.

hash_out vec3 v_Position;        // This will be passed into the fragment shader.
hash_out vec4 v_Color;           // This will be passed into the fragment shader.
hash_out vec2 v_TexCoordinate;   // This will be passed into the fragment shader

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
        /// GLSL ES fragment shaders have no default float precision, so the Android and iOS modes
        /// prepend one.
        /// </summary>
        protected override string GetFragmentSource()
        {
            if (GameLogic.GameCore.CurrentGameMode == GameLogic.GameCore.GameMode.ANDROID ||
                GameLogic.GameCore.CurrentGameMode == GameLogic.GameCore.GameMode.IOS)
            {
                // Insert returns a new string, and VideoShader builds a fresh one on each read, so
                // nothing accumulates across calls.
                return VideoShader.Insert(0, "precision highp float;");
            }
            return VideoShader;
        }

        private string VideoShader
        {
            get
            {
                // The vertex stage divides a_Color by 255, so colours arrive in 0 to 1. The result
                // is clamped to 0.999 and keeps the original alpha.
                return @"
uniform sampler2D primaryTexture;

uniform vec3 HSVOffset;
uniform bool HSVActive;

hash_in vec3 v_Position;        // Interpolated position for this fragment.
hash_in vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
hash_in vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.

vec3 rgb2hsv(vec3 c)
{
    vec4 K = vec4(0.0, -1.0 / 3.0, 2.0 / 3.0, -1.0);
    vec4 p = c.g < c.b ? vec4(c.bg, K.wz) : vec4(c.gb, K.xy);
    vec4 q = c.r < p.x ? vec4(p.xyw, c.r) : vec4(c.r, p.yzx);

    float d = q.x - min(q.w, q.y);
    float e = 1.0e-10;
    return vec3(abs(q.z + (q.w - q.y) / (6.0 * d + e)), d / (q.x + e), q.x);
}

vec3 hsv2rgb(vec3 c)
{
    vec4 K = vec4(1.0, 2.0 / 3.0, 1.0 / 3.0, 3.0);
    vec3 p = abs(fract(c.xxx + K.xyz) * 6.0 - K.www);
    return c.z * mix(K.xxx, clamp(p - K.xxx, 0.0, 1.0), c.y);
}

void main()
{

    if(HSVActive)
    {
        vec4 textureColour = texture2D(primaryTexture,v_TexCoordinate);
        vec4 initalColour = (textureColour * v_Color);
        vec3 hsv = rgb2hsv(initalColour.xyz);
        hsv.x =  hsv.x + HSVOffset.x;
        hsv.y = hsv.y * HSVOffset.y;
        hsv.z = hsv.z * HSVOffset.z;
        vec3 finalColour = clamp(hsv2rgb(hsv),vec3(0.0,0.0,0.0),vec3(0.999,0.999,0.999));
        gl_FragColor = vec4(finalColour,initalColour.w);
    }
    else
    {
        gl_FragColor = texture2D( primaryTexture,v_TexCoordinate) * v_Color;
    }

}
";
            }
        }

        public override void Update(System.TimeSpan timeSinceUpdate)
        {
        }

        public override void PreDraw(Interfaces.IRenderEngine engine)
        {
            // The comparison is exact per component, so any tiny deviation from (0, 1, 1) switches
            // on the full RGB to HSV to RGB path.
            ShaderManager.SetVariable(engine, this, "HSVActive", _HSVOffset == _OFF ? 0 : 1);
            ShaderManager.SetVariable(engine, this, "HSVOffset", _HSVOffset.X, _HSVOffset.Y, _HSVOffset.Z);
        }
    }
}
