/*
 * A layout object that draws a spotlight over the screen by giving its sprite a SpotlightShader.
 * Its Radius and ShaderPosition properties pass each new value straight to that shader. ZoomInOn
 * aims the spotlight at a map marker and animates the radius in two tween steps before calling
 * back. The tween lengths, the delay and the marker radius come from package data.
 */
using System;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using WorldMap.Interfaces;

namespace WorldMap.Tutorial.Objects
{
    [ObjectTag("WorldMapSpotlight")]
    public class WorldMapSpotlight : CustomObject
    {
        private readonly Sprite _Sprite;
        /// <summary>
        /// Drives the radius animation in ZoomInOn; it works through the Radius property so every
        /// step reaches the shader.
        /// </summary>
        private readonly Tweener _Tweener = new Tweener(true);

        [PackageData("MarkerRadius")]
        private int _MarkerRadius;

        [PackageData("MarkerRadiusSeconds")]
        private float _MarkerRadiusSeconds;

        [PackageData("EndRadiusDelay")]
        private float _EndRadiusDelay;

        [PackageData("EndRadiusSeconds")]
        private float _EndRadiusSeconds;

        private float _Radius;
        private Vector2 _ShaderPosition;

        private float Radius
        {
            get => _Radius;
            set
            {
                _Radius = value;
                
                // The constructor sets Radius and ShaderPosition before `_Sprite` is assigned.
                // This guard lets those first values be stored and later passed to the
                // SpotlightShader constructor instead of throwing.
                if (_Sprite == null) return;
                var shader = (SpotlightShader)_Sprite.GetCustomShader();
                shader.Radius = value;
            }
        }

        private Vector2 ShaderPosition
        {
            get => _ShaderPosition;
            set
            {
                _ShaderPosition = value;
                
                if (_Sprite == null) return;
                var shader = (SpotlightShader)_Sprite.GetCustomShader();
                shader.Position = value;
            }
        }

        public WorldMapSpotlight(ParsedPackage package) : base(package, true)
        {
            // The initial radius and position are read from the package before the sprite exists;
            // see the null guards in the property setters.
            Radius = GetValue<float>("Radius");
            ShaderPosition = GetValue<Vector2>("ShaderPosition");
            
            _Sprite = Get<Sprite>(Name + "-Sprite");
            
            var bannerContainer = Container.GetContainerByName("ScreenContainer");
            // The screen container's size lets the shader turn ShaderPosition into its own centred
            // coordinates. The gradient band of 75 is the fade width between the clear circle and
            // the untouched sprite.
            _Sprite.SetCustomShader(new SpotlightShader(Radius, ShaderPosition, new Vector2(bannerContainer.Width, bannerContainer.Height))
            {
                GradientThickness = 75
            });
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        { 
        }

        public override void Dispose()
        {
            // The tweener is disposed before the shader that its Radius writes reach.
            _Tweener.Dispose();
            _Sprite.GetCustomShader().Dispose();
            base.Dispose();
        }

        public void ZoomInOn(IWorldMapMarker marker, Action onComplete)
        {
            // Set directly with no tween, so the spotlight jumps to the marker and only the radius
            // is animated.
            ShaderPosition = marker.GlobalPosition;
            
            // First step: the radius tweens to `_MarkerRadius` with no delay. Only when that
            // finishes does the second step wait `_EndRadiusDelay`, then shrink the radius to 0
            // with BackIn easing and call onComplete.
            _Tweener.Tween(this, new {Radius = this._MarkerRadius}, _MarkerRadiusSeconds, 0).OnComplete(() =>
            {
                _Tweener.Tween(this, new {Radius = 0}, _EndRadiusSeconds, _EndRadiusDelay).Ease(Ease.BackIn).OnComplete(onComplete);
            });
        }
    }
}
