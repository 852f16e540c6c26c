/*
 * GL shader that sweeps a bright line around a centre point on a sprite. The centre comes from a
 * proportion of the sprite's texture region. Update advances an angle from start to end and turns
 * it into a direction, and PreDraw passes that direction and the settings to the fragment shader.
 * The fragment shader brightens pixels lying along the line through the centre perpendicular to
 * that direction, outside minRadius. StartAnimating begins a sweep; when the angle passes the end,
 * the shader deactivates and calls OnComplete.
 */
using System;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Interfaces;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Core.Common.Objects.Shaders
{
    public sealed class CircularShimmerShader : Shader
    {
        #region Fields/Properties

        private readonly Vector2 _CircleCenter;
        private readonly float _MinRadius;

        private readonly float _StartValue;
        private readonly float _EndValue;
        private readonly float _LightSpeed;
        private readonly float _ShineThickness;
        private bool _Visible;

        private Vector2 _CurrentPos;
        private float _CurrentValue;
        private bool _Active;

        /// <summary>
        /// Called each time a sweep passes _EndValue.
        /// </summary>
        public Action OnComplete;

        public bool Active
        {
            get => _Active;
            // Every assignment, true or false, rewinds the angle to _StartValue.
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
                // Hiding also deactivates, so a later sweep restarts from the start angle.
                if (value == Visible)
                    return;
                _Visible = value;
                if (!value)
                    Active = false;
            }
        }

        #endregion

        public CircularShimmerShader(Sprite parentSprite, Vector2 centerProportion, double startAngle, double endAngle,
            float thickness, float minRadius, float lightSweepSpeed = 200f)
        {
            _StartValue = _CurrentValue = (float) startAngle;
            _EndValue = (float) endAngle;
            _CurrentValue = _EndValue;
            _MinRadius = minRadius;
            _ShineThickness = thickness;

            // Interpolates across the texture's UV rectangle: with top-left (0.2, 0.4),
            // bottom-right (0.6, 0.8) and proportion (0.5, 0.5), the centre is (0.4, 0.6).
            _CircleCenter = new Vector2(
                parentSprite.Texture.SourceTlUvX +
                (parentSprite.Texture.SourceBrUvX - parentSprite.Texture.SourceTlUvX) * centerProportion.X,
                parentSprite.Texture.SourceTlUvY +
                (parentSprite.Texture.SourceBrUvY - parentSprite.Texture.SourceTlUvY) * centerProportion.Y);

            _LightSpeed = lightSweepSpeed;
            // Starts inactive with the angle at the start value, so nothing animates until
            // StartAnimating.
            Active = false;
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            // The angle goes through Math.Sin and Math.Cos, so it is in radians and _LightSpeed is
            // radians per second.
            _CurrentValue += (float) timeSinceUpdate.TotalSeconds * _LightSpeed;
            // Unit vector pointing towards smaller V at angle 0. Its length does not matter,
            // because the fragment shader normalizes currentPos minus center.
            var vect = new Vector2((float) Math.Sin(_CurrentValue), -(float) Math.Cos(_CurrentValue));
            _CurrentPos = _CircleCenter + vect;

            // The end test follows the sign of the speed, so a negative speed needs an end angle
            // below the start; a speed of zero never ends.
            if ((_LightSpeed > 0f && _CurrentValue > _EndValue) || (_LightSpeed < 0f && _CurrentValue < _EndValue))
            {
                Active = false;
                OnEndReached();
            }
        }

        public override bool CanUpdate()
        {
            return _Active;
        }

        private void OnEndReached()
        {
            OnComplete?.Invoke();
        }

        public void StartAnimating()
        {
            // Sets the fields directly, so this also shows the shimmer again after Visible was set
            // to false.
            _CurrentValue = _StartValue;

            var vect = new Vector2((float) Math.Sin(_CurrentValue), -(float) Math.Cos(_CurrentValue));
            _CurrentPos = _CircleCenter + vect;

            _Active = true;
            _Visible = true;
        }

        public override void PreDraw(IRenderEngine engine)
        {
            ShaderManager.SetVariable(engine, this, "currentPos", _CurrentPos.X, _CurrentPos.Y);
            ShaderManager.SetVariable(engine, this, "minRadius", _MinRadius);
            ShaderManager.SetVariable(engine, this, "thickness", _ShineThickness);
            ShaderManager.SetVariable(engine, this, "center", _CircleCenter.X, _CircleCenter.Y);
            // Both flags must be set for the line to draw; the fragment shader multiplies its
            // boost by this value.
            ShaderManager.SetVariable(engine, this, "visible", _Active && _Visible ? 1f : 0f);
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
            // The fragment shader gives each pixel a strength of 1 or 0. The boost is added to all
            // four channels and alpha is then restored from the texture, so lit pixels shift
            // towards white.
            var returnVal =
                @"
uniform sampler2D primaryTexture;
uniform vec2 currentPos;
uniform vec2 center;
uniform float visible;
uniform float minRadius;
uniform float thickness;

varying vec3 v_Position;        // Interpolated position for this fragment.
varying vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
varying vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.

float pointLineDist(vec2 lineStart, vec2 point)
    {
        vec2 ab = normalize(currentPos - center);
        vec2 ac = normalize(point - center);
        
        float dotProduct = dot(ab, ac);
        if (length(point - center) < minRadius) return 0.0;

        if (dotProduct > thickness || dotProduct < -thickness) return 0.0;
        return 1.0;
    }

void main()
{
    float ShineStrength = pointLineDist(center, v_TexCoordinate);
    vec4 ColourBoost = vec4(((ShineStrength*ShineStrength*visible))) ;

    vec4 sourceColour = texture2D( primaryTexture,v_TexCoordinate) * v_Color;
    vec4 returnColour = ColourBoost + sourceColour ;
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
