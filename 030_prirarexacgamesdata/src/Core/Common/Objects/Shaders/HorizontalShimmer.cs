/*
 * Shader that sweeps a horizontal band of light down or up a sprite. The constructor loads a
 * second shimmer texture and sets start and end V coordinates padded by the band thickness. Update
 * moves _CurrentValue by the sweep speed until it passes the end, then deactivates. PreDraw
 * supplies the position, offsets and textures to the fragment shader, which brightens pixels near
 * that row by an amount weighted by the shimmer texture's green channel. After a sweep ends it
 * stays inactive until Active is set again.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Core.Common.Objects.Shaders
{
    public class HorizontalShimmer : Shader
    {
        #region Fields/Properties

        /// <summary>
        /// Current V coordinate of the band centre in the sprite's texture space.
        /// </summary>
        protected float _CurrentValue;
        protected bool _Active;

        protected float _StartValue;
        protected float _EndValue;
        protected float _LightSpeed;

        protected readonly Texture _ShimmerTexture;
        protected readonly Sprite _ParentSprite;
        protected readonly float _ShineThickness;
        protected bool _Visible;

        public bool Active
        {
            get => _Active;
            // Every assignment, true or false, puts the band back at _StartValue.
            set
            {
                _Active = value;
                _CurrentValue = _StartValue;
            }
        }

        public bool Visible
        {
            get => _Visible;
            set
            {
                // Hiding also deactivates and rewinds the band.
                if (value == Visible)
                    return;
                _Visible = value;
                if (!value)
                    Active = false;
            }
        }

        #endregion
        
        /// <param name="sweepSpeed">Sensible values are -1 to 1</param>
        public HorizontalShimmer(Sprite parentSprite, string texturePath, float shineThickness, float sweepSpeed = 0.2f)
        {
            _ParentSprite = parentSprite;
            _ShineThickness = shineThickness;
            _LightSpeed = sweepSpeed;
            _ShimmerTexture = TextureManager.GetTexture(texturePath, true);

            // Padding by the thickness starts and ends the band fully off the sprite. With top V
            // 0.25, bottom V 0.5 and thickness 0.05, the band runs from 0.2 to 0.55, which takes
            // 1.75 s at speed 0.2.
            _StartValue = _ParentSprite.Texture.SourceTlUvY - shineThickness;
            _EndValue = _ParentSprite.Texture.SourceBrUvY + shineThickness;
            // For an upward sweep the endpoints swap, so Update's end test, which follows the sign
            // of the speed, still works.
            if (sweepSpeed < 0)
            {
                var tmp = _StartValue;
                _StartValue = _EndValue;
                _EndValue = tmp;
            }

            // Active's setter also places the band at its start value, so a sweep begins on
            // construction.
            Visible = true;
            Active = true;
        }

        public override bool CanUpdate()
        {
            return _Active;
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            _CurrentValue += (float) timeSinceUpdate.TotalSeconds * _LightSpeed;

            if ((_LightSpeed > 0f && _CurrentValue > _EndValue) || (_LightSpeed < 0f && _CurrentValue < _EndValue))
            {
                Active = false;
            }
        }

        public override void PreDraw(IRenderEngine engine)
        {
            // Bound to texture unit 1.
            ShaderManager.SetVariable(engine, this, "secondaryTexture", _ShimmerTexture, 1);
            ShaderManager.SetVariable(engine, this, "timeModifier", _CurrentValue);
            // The top-left corners of both regions let the fragment shader map a sprite UV to the
            // same relative spot in the shimmer texture's region: texOffset = uv - originalOffset
            // + shimmerOffset.
            ShaderManager.SetVariable(engine, this, "originalOffset", _ParentSprite.Texture.SourceTlUvX,
                _ParentSprite.Texture.SourceTlUvY);
            ShaderManager.SetVariable(engine, this, "shimmerOffset", _ShimmerTexture.SourceTlUvX,
                _ShimmerTexture.SourceTlUvY);
            ShaderManager.SetVariable(engine, this, "shineThickness", _ShineThickness);
            // Passed as an int to match the int visible uniform.
            ShaderManager.SetVariable(engine, this, "visible", _Active && _Visible ? 1 : 0);
        }

        protected override string GetVertexSource()
        {
            return
                @"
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

        protected override string GetFragmentSource()
        {
            // Strength is max(0, (1 - |v - timeModifier| / shineThickness) * 50) * 6. With
            // thickness 0.05, a pixel 0.01 from the band scores 0.8 * 50 * 6 = 240 before it is
            // multiplied by the green value divided by 255. Alpha is restored from the sprite.
            var returnVal =
                @"
uniform sampler2D primaryTexture;
uniform sampler2D secondaryTexture;
uniform vec2 originalOffset;
uniform vec2 shimmerOffset;
uniform float timeModifier;
uniform float shineThickness;
uniform int visible;

varying vec3 v_Position;        // Interpolated position for this fragment.
varying vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
varying vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.
void main()
{
    vec2 texOffset = v_TexCoordinate - originalOffset + shimmerOffset;
    vec4 EffectStrengthTex = texture2D( secondaryTexture,texOffset);
    float ShineStrength =max(0.0,(1.0-(abs(v_TexCoordinate.y - timeModifier)/shineThickness))*50.0)*6.0;
    vec4 ColourBoost = vec4((EffectStrengthTex.y/255.0)*ShineStrength);
    ColourBoost.w=1.0;
    ColourBoost = ColourBoost * float(visible);
    vec4 sourceColour = texture2D( primaryTexture,v_TexCoordinate) * v_Color;
    vec4 returnColour = sourceColour + ColourBoost ;
    returnColour.w = sourceColour.w;
    gl_FragColor = returnColour;
}
";
            // GLSL ES fragment shaders need a default float precision, so one is prepended in the
            // ANDROID and DESKTOP modes.
            if (GameCore.CurrentGameMode == GameCore.GameMode.ANDROID ||
                GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP)
                returnVal = returnVal.Insert(0, "precision mediump float;\r\n");
            return returnVal;
        }
    }
}
