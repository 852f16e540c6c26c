/*
 * Draws a sprite with its texture rows shifted vertically by a noise texture and a moving sine
 * ripple. The constructor records the top-left UV and the UV size of both the sprite's region and
 * the noise image. Update accumulates elapsed time. PreDraw uploads these values as uniforms
 * before each draw, so the fragment shader can work in 0 to 1 coordinates within each image
 * region.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.GameLogic;
using OpenTK;

namespace T04.Objects
{
    public sealed class WaterShader : Shader
    {
        private readonly Vector2 _StartCoords;
        /// <summary>
        /// Width and height of the sprite's region in UV space, used to map between atlas
        /// coordinates and 0 to 1 local coordinates.
        /// </summary>
        private readonly Vector2 _UvDiff;

        private readonly Texture _NoiseTexture;
        private readonly Vector2 _NoiseTexDiff;

        /// <summary>
        /// Added to local x in the sine term; since local x runs 0 to 1, offset i at x 1 matches
        /// offset i+1 at x 0, joining the ripples of equal-width sprites.
        /// </summary>
        private readonly float _XOffset;

        private TimeSpan _ElapsedTime;

        /// <summary>
        /// The fragment shader normalises v_TexCoordinate to the region, e.g. start 0.25 and size
        /// 0.25 turn u 0.375 into 0.5. It then displaces y by noise and the time-driven sine, and
        /// maps back into the region before sampling.
        /// </summary>
        private string _FragmentShader => @"
uniform sampler2D primaryTexture;
uniform sampler2D noiseTexture;
uniform float timeModifier;
uniform float xOffset;
uniform vec2 startCoord;
uniform vec2 texCoordDiff;
uniform vec2 startNoiseCoord;
uniform vec2 noiseCoordDiff;

hash_in vec3 v_Position;        // Interpolated position for this fragment.
hash_in vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
hash_in vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.

void main()
{    
    float amplitude = 0.8;
    float frequency = 0.3;


    vec2 uv = vec2((v_TexCoordinate.x - startCoord.x) / texCoordDiff.x, (v_TexCoordinate.y - startCoord.y) / texCoordDiff.y);
    vec2 noiseUv = vec2(startNoiseCoord.x + (uv.x * noiseCoordDiff.x), startNoiseCoord.y + (uv.y * noiseCoordDiff.y));
    vec2 noise=texture2D (noiseTexture, noiseUv/5.0).xy; 
    float t= uv.y + 0.1 * noise.x + (sin((xOffset + uv.x) * 85.0 + (timeModifier * 1.3)) * 0.01);
    
    //t = clamp(t, 0.0, 1.0);

    uv = vec2(startCoord.x + (uv.x * texCoordDiff.x), startCoord.y + (t * texCoordDiff.y));
    
    gl_FragColor = texture2D(primaryTexture,uv) * v_Color;
}

";

        public WaterShader(Texture waterTexture, float xOffset)
        {
            _StartCoords = new Vector2(waterTexture.SourceTlUvX, waterTexture.SourceTlUvY);

            // Width comes from top-right minus top-left U, height from bottom-left minus top-left
            // V.
            _UvDiff = new Vector2(waterTexture.SourceTrUvX - waterTexture.SourceTlUvX, waterTexture.SourceBlUvY - waterTexture.SourceTlUvY);

            _NoiseTexture = TextureManager.GetTexture("Graphics/T04/Backgrounds/Layer5/MonteCarlo_Water_Noise.png", true);

            _NoiseTexDiff = new Vector2(_NoiseTexture.SourceTrUvX - _NoiseTexture.SourceTlUvX, _NoiseTexture.SourceBlUvY - _NoiseTexture.SourceTlUvY);

            _XOffset = xOffset;
        }

        /// <summary>
        /// Vertex colour arrives in 0 to 255 and is divided down to 0 to 1 for the fragment shader.
        /// </summary>
        protected override string GetVertexSource() => @"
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

        protected override string GetFragmentSource()
        {
            if (GameCore.CurrentGameMode == GameCore.GameMode.ANDROID
                || GameCore.CurrentGameMode == GameCore.GameMode.IOS)
            {
                // GLSL ES fragment shaders need a default float precision, so it is prepended only
                // for the mobile modes.
                return _FragmentShader.Insert(0, "precision mediump float;\r\n");
            }

            return _FragmentShader;
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            _ElapsedTime += timeSinceUpdate;
        }

        public override void PreDraw(IRenderEngine engine)
        {
            ShaderManager.SetVariable(engine, this, "timeModifier", (float)_ElapsedTime.TotalSeconds);
            ShaderManager.SetVariable(engine, this, "xOffset", _XOffset);
            ShaderManager.SetVariable(engine, this, "texCoordDiff", _UvDiff.X, _UvDiff.Y);
            ShaderManager.SetVariable(engine, this, "startCoord", _StartCoords.X, _StartCoords.Y);

            // The noise texture is bound to texture unit 1.
            ShaderManager.SetVariable(engine, this, "noiseTexture", _NoiseTexture, 1);
            ShaderManager.SetVariable(engine, this, "noiseCoordDiff", _NoiseTexDiff.X, _NoiseTexDiff.Y);
            ShaderManager.SetVariable(engine, this, "startNoiseCoord", _NoiseTexture.SourceTlUvX, _NoiseTexture.SourceTlUvY);
        }
    }
}
