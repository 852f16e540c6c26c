/*
 * A draggable slider whose handle travels along the straight line between two named anchors, with
 * its position reported as a proportion from 0 at the start anchor to 1 at the end anchor. The
 * press and move input callbacks set a target point on that line. Each Update eases the drawn
 * point toward the target, tells listeners the new proportion, and sends a move-end notice once
 * the point has settled and no press is held. Child sprites each cover a proportion range, and the
 * first one whose range holds the current proportion is shown and placed at the drawn point. The
 * constructor registers with InputManager and Dispose unregisters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace CALLANIX.Modules.UI.Popups.Elements {
	[ObjectTag( "Slider" )]
	public sealed class Slider : CustomObject, IInputListener, ISlider {
		readonly Anchor _StartAnchor;
		readonly Anchor _EndAnchor;
		readonly Vector2 _BoundsOffset;
		readonly float _MoveRange;
		readonly float _MoveSpeed;
		readonly Vector2 _Direction;
		/// <summary>
		/// Listeners are notified from last to first, so a listener that deregisters itself inside
		/// a callback does not cause another to be skipped.
		/// </summary>
		readonly List< ISliderListener > _Listeners = new List< ISliderListener >();
		readonly Vector2 _Bounds;
		readonly float _BoundsRotation;
		readonly List< ISliderSprite > _SliderSprites;
		bool _ButtonPressed;
		/// <summary>
		/// The pointer id that started the drag; OnMouseMove ignores any other pointer.
		/// </summary>
		int _ButtonPressIndex;
		/// <summary>
		/// Point on the track that the handle is moving toward.
		/// </summary>
		Vector2 _TargetX;
		/// <summary>
		/// Point where the handle is currently drawn; Update moves it toward _TargetX.
		/// </summary>
		Vector2 _PreviousX;
		/// <summary>
		/// Set by input; Update does nothing until it is set, and clears it after sending the
		/// move-end notice.
		/// </summary>
		bool _SliderMoved;
		/// <summary>
		/// Offset from the handle's position to the press point, so the handle does not jump to
		/// centre on the cursor when a drag starts.
		/// </summary>
		Vector2 _PressOffset;
		bool _Enabled;
		ISliderSprite _CurrentSprite;
		Vector2 _ScaleOrigin;

		public bool InputEnabled {
			get { return _Enabled; }
			set { SetEnabled( value ); }
		}

		public int TouchPriority { get; set; }

		/// <summary>
		/// The getter reports only the X scale; the setter applies the same value to both axes and
		/// to every child sprite.
		/// </summary>
		public float Scale {
			get { return _Scale.X; }
			set {
				_Scale = new Vector2( value, value );
				foreach( ISliderSprite s in _SliderSprites )
					s.Scale = value;
			}
		}

		public float ScaleX {
			get { return _Scale.X; }
			set {
				_Scale = new Vector2( value, _Scale.Y );
				foreach( ISliderSprite s in _SliderSprites )
					s.ScaleX = value;
			}
		}

		public float ScaleY {
			get { return _Scale.Y; }
			set {
				_Scale = new Vector2( _Scale.X, value );
				foreach( ISliderSprite s in _SliderSprites )
					s.ScaleY = value;
			}
		}

		Vector2 _Scale = Vector2.One;

		public Vector2 ScaleOrigin {
			get { return _ScaleOrigin; }
			set {
				_ScaleOrigin = value;
				foreach( ISliderSprite s in _SliderSprites )
					s.ScaleOrigin = value;
			}
		}
		public Slider( ParsedPackage package ) : base( package, true, false ) {
			// At least one ISliderSprite child is required, because the Max calls below throw on
			// an empty sequence.
			_SliderSprites = GetAll< ISliderSprite >();
			_StartAnchor = Anchor.GetAnchorByName( GetValue< string >( "StartAnchor" ) );
			_EndAnchor = Anchor.GetAnchorByName( GetValue< string >( "EndAnchor" ) );
			_MoveSpeed = GetValue< float >( "MoveSpeed" );
			TouchPriority = LayoutOrders.GetZValue( GetValue< string >( "Z" ) );
			_ButtonPressed = false;
			_Direction = _EndAnchor.GetAbsolutePosition() - _StartAnchor.GetAbsolutePosition();
			// The anchors must differ, since proportions are later divided by this length.
			_MoveRange = _Direction.Length;
			_PreviousX = _TargetX = _StartAnchor.GetAbsolutePosition();

			Vector2 toPoint = _Direction;
			toPoint.Normalize();
			// Atan2(0, 1) is 0, so this is simply the angle of the track; for a track pointing
			// along (0, 100) it is π/2.
			_BoundsRotation = -( float )( Math.Atan2( 0, 1 ) - Math.Atan2( toPoint.Y, toPoint.X ) );

			Vector2 boundsSize = new Vector2( _SliderSprites.Max( s => s.Width ), _SliderSprites.Max( s => s.Height ) );

			Vector2 relativeLargestSliderSpriteBounds = new Vector2( toPoint.X * boundsSize.X, toPoint.Y * boundsSize.Y );

			relativeLargestSliderSpriteBounds = relativeLargestSliderSpriteBounds.Rotate( _BoundsRotation );
			relativeLargestSliderSpriteBounds = new Vector2( Math.Abs( relativeLargestSliderSpriteBounds.X ),
				Math.Abs( relativeLargestSliderSpriteBounds.Y ) );

			Vector2 slideDistance = boundsSize.Rotate( _BoundsRotation );
			// The hit box is as long as the travel range and as tall as the rotated largest
			// sprite, then grown by the rotated sprite extent so the handle is still inside at
			// either end.
			Vector2 totalBoundsSize = new Vector2( _MoveRange, Math.Abs( slideDistance.Y ) ) + relativeLargestSliderSpriteBounds;
			
			_BoundsOffset = new Vector2( 0, totalBoundsSize.Y / 2 ) + relativeLargestSliderSpriteBounds / 2.0f;
			_Bounds = totalBoundsSize;

			// Shows the sprite for proportion 0 at the start anchor before any input arrives.
			UpdateCurrentSprite( 0 );
			InputManager.RegisterInputListener( this );
		}

		public override void Update( TimeSpan timeSinceLastUpdate ) {
			if( !_SliderMoved )
				return;
			// Each axis has to be within 0.001 of the target before the motion counts as settled.
			if( Math.Abs( _TargetX.X - _PreviousX.X ) > 0.001f || Math.Abs( _TargetX.Y - _PreviousX.Y ) > 0.001f) {
				Vector2 travelDistance = ( _TargetX - _PreviousX ) * ( float )timeSinceLastUpdate.TotalSeconds;
				// Each frame covers the fraction dt × MoveSpeed of the remaining gap; with
				// MoveSpeed 10 and a 0.016 s frame that is 16% of the gap, so motion slows as it
				// nears the target.
				_PreviousX += travelDistance * _MoveSpeed;
				float distance = ( _EndAnchor.GetAbsolutePosition() - _PreviousX ).Length;
				// Example: with a range of 200 and the point 50 away from the end anchor, the
				// proportion is 1 − 50/200 = 0.75.
				float sliderPercentage = 1.0f - distance / _MoveRange;
				UpdateCurrentSprite( sliderPercentage );
				for( int i = _Listeners.Count - 1; i >= 0; i-- )
					_Listeners[ i ].OnSliderMove( this, sliderPercentage );
			} else if( !_ButtonPressed ) {
				_SliderMoved = false;
				_PreviousX = _TargetX;
				float distance = ( _EndAnchor.GetAbsolutePosition() - _PreviousX ).Length;
				float sliderPercentage = 1.0f - distance / _MoveRange;
				UpdateCurrentSprite( sliderPercentage );
				for( int i = _Listeners.Count - 1; i >= 0; i-- )
					_Listeners[ i ].OnSliderMoveEnd( this, sliderPercentage );
			}
		}

		void UpdateCurrentSprite( float proportion ) {
			// The old sprite is hidden only when the new proportion falls outside its range.
			if( _CurrentSprite == null || !_CurrentSprite.InBounds( proportion ) ) {
				if( _CurrentSprite != null )
					_CurrentSprite.Visible = false;
			}
			// If no sprite's range holds the proportion, the first sprite is used.
			_CurrentSprite = _SliderSprites.FirstOrDefault( s => s.InBounds( proportion ) ) ?? _SliderSprites.First();
			_CurrentSprite.Visible = true;
			_CurrentSprite?.UpdatePosition( _PreviousX );
		}

		/// <summary>
		/// Jumps straight to the position with no easing and without notifying listeners; for
		/// example, 0.5 places the handle at the midpoint of the track.
		/// </summary>
		public void SetProportion( float proportion ) {
			proportion = proportion.Clamp( 0, 1 );
			_PreviousX = _TargetX = _StartAnchor.GetAbsolutePosition() + _Direction * proportion;
			UpdateCurrentSprite( proportion );
		}

		public bool OnMousePress( int id, Vector2 position, out bool shouldConsume, object data ) {
			// The press is always marked as consumed, whether or not it hits the handle.
			shouldConsume = true;
			if( _ButtonPressed )
				return false;
			if( _CurrentSprite == null )
				return false;
			// A press on the handle starts a drag; a press anywhere else animates the handle to
			// the projected point without starting a drag.
			if( _CurrentSprite.IsTouched( position ) ) {
				_PressOffset = position - _CurrentSprite.Position;
				_ButtonPressed = true;
				_ButtonPressIndex = id;
				_PreviousX = _TargetX = _CurrentSprite.Position;
				return true;
			} else {
				Vector2 startPosition = _StartAnchor.GetAbsolutePosition() - _BoundsOffset;
				Vector2 mousePointInSpace = position - startPosition;

				float squareLength = _MoveRange * _MoveRange;
				Vector2 moveDirection = _EndAnchor.GetAbsolutePosition() - _StartAnchor.GetAbsolutePosition();
				// Projects the press onto the track; for a track of (200, 0) and a point (150, 0)
				// from the origin, 30000/40000 gives 0.75.
				float percentage = Vector2.Dot( mousePointInSpace, moveDirection ) / squareLength;
				percentage = percentage.Clamp( 0.0f, 1.0f );

				_PreviousX = _CurrentSprite.Position;
				_TargetX = _StartAnchor.GetAbsolutePosition() + moveDirection * percentage;
				_SliderMoved = true;
				return false;
			}
		}

		public bool OnMouseMove( int id, Vector2 position, object data ) {
			if( !_ButtonPressed || id != _ButtonPressIndex )
				return false;

			// The press offset is removed so the handle keeps the same relation to the cursor as
			// at the moment of the press.
			_TargetX = position - _PressOffset;
			Vector2 toNew = _TargetX - _StartAnchor.GetAbsolutePosition();

			float squareLength = _Direction.X * _Direction.X + _Direction.Y * _Direction.Y;
			// Same projection as in OnMousePress, measured from the start anchor, then clamped so
			// a drag past either end stops at 0 or 1.
			float percentage = ( toNew.X * _Direction.X + toNew.Y * _Direction.Y ) / squareLength;
			percentage = percentage.Clamp( 0.0f, 1.0f );

			_TargetX = _StartAnchor.GetAbsolutePosition() + _Direction * percentage;
			_SliderMoved = true;

			return true;
		}

		public void OnMouseRelease( int id, Vector2 position, object data ) {
			// Only clears the pressed flag; Update then sends OnSliderMoveEnd once the handle
			// reaches its target.
			if( id == _ButtonPressIndex )
				_ButtonPressed = false;
		}

		public void CancelPress( object data ) {
			_ButtonPressed = false;
			_ButtonPressIndex = -1;
		}
		
		public bool PerformHitTest( Vector2 position ) {
			// During a drag this reports no hit.
			if( _ButtonPressed )
				return false;
			
			position -= _StartAnchor.GetAbsolutePosition();
			// Rotates the point about the start anchor into the track's own frame, so a plain
			// axis-aligned box test works for a slanted slider.
			position = position.Rotate( -_BoundsRotation );
			position += _StartAnchor.GetAbsolutePosition();

			Vector2 minBounds = _StartAnchor.GetAbsolutePosition() - _BoundsOffset;
			return position.X > minBounds.X && position.X < minBounds.X + _Bounds.X && position.Y > minBounds.Y && position.Y < minBounds.Y + _Bounds.Y;
		}

		public void SetEnabled( bool toEnable ) {
			_Enabled = toEnable;
		}

		public void ConfigChanged( Dictionary< string, object > data ) { }

		public void SetWorldScaleOrigin( Vector2 worldOrigin ) {
			_ScaleOrigin = worldOrigin;
			foreach( ISliderSprite s in _SliderSprites )
				s.SetWorldScaleOrigin( worldOrigin );
		}

		public void RegisterListener( ISliderListener listener ) {
			// Adding a listener that is already registered has no effect.
			if( !_Listeners.Contains( listener ) )
				_Listeners.Add( listener );
		}

		public void DeregisterListener( ISliderListener listener ) {
			if( _Listeners.Contains( listener ) )
				_Listeners.Remove( listener );
		}

		public override void Dispose() {
			base.Dispose();
			_CurrentSprite = null;
			InputManager.UnRegisterInputListener( this );
		}
	}
}
