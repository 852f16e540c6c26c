/*
 * One of the slider's handle images, shown while the slider's proportion lies within the MinBounds
 * to MaxBounds range read from the package. It wraps a child Sprite and passes size and scale
 * through to it. Slider picks a sprite with InBounds, hit-tests it with IsTouched and moves it
 * with UpdatePosition.
 */
using System;
using Core.Common.Helper;
using Core.Interfaces.UI.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;

namespace CALLANIX.Modules.UI.Popups.Elements {
	[ObjectTag( "SliderSprite" )]
	public class SliderSprite : CustomObject, ISliderSprite {
		readonly float _MinBounds;
		readonly float _MaxBounds;
		readonly Sprite _Sprite;

		public override float Width {
			get { return _Sprite.Width; }
			set { _Sprite.Width = value; }
		}
		public override float Height {
			get { return _Sprite.Height; }
			set { _Sprite.Height = value; }
		}

		public float Scale {
			// The getter returns only the X scale.
			get { return _Sprite.ScaleX; }
			set { _Sprite.Scale = value; }
		}

		public float ScaleX {
			get { return _Sprite.ScaleX; }
			set { _Sprite.ScaleX = value; }
		}

		public float ScaleY {
			get { return _Sprite.ScaleY; }
			set { _Sprite.ScaleY = value; }
		}

		public Vector2 ScaleOrigin {
			get { return _Sprite.ScaleOrigin; }
			set { _Sprite.ScaleOrigin = value; }
		}

		public SliderSprite( ParsedPackage package ) : base( package, true, true ) {
			_MinBounds = GetValue<float>( "MinBounds" );
			_MaxBounds = GetValue< float >( "MaxBounds" );
			_Sprite = Get< Sprite >();
		}

		public bool InBounds( float proportion ) {
			// Both ends are inclusive, so a proportion equal to a shared boundary matches
			// whichever sprite Slider checks first.
			return proportion >= _MinBounds && proportion <= _MaxBounds;
		}

		public bool IsTouched( Vector2 position ) {
			// The comparisons are strict, so a point exactly on the sprite's edge does not count
			// as a touch.
			return position.X > _Sprite.TopLeft.X && position.X < _Sprite.BottomRight.X && position.Y > _Sprite.TopLeft.Y && position.Y < _Sprite.BottomRight.Y;
		}

		public void UpdatePosition( Vector2 position ) {
			if( _Sprite.ParentAnchor != null )
				_Sprite.Offset = position - _Sprite.ParentAnchor.GetAbsolutePosition();
			else
				_Sprite.Position = position;
			// Slider reads this Position when a drag begins.
			Position = position;
		}

		public void SetWorldScaleOrigin( Vector2 worldOrigin ) {
			_Sprite.SetWorldScaleOrigin( worldOrigin );
		}

		public override void Update( TimeSpan timeSinceLastUpdate ) { }
	}
}
