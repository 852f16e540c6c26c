/*
 * Scales a set of named scene objects from a start scale to an end scale around a chosen origin,
 * as one step of a popup animation configured from a layout package. The constructor fixes how
 * that origin is found, and SetObjects keeps only objects that implement IScalable. Start then
 * runs AnimateObject on each object: it sets the origin, unlocks nine-patch scaling and starts an
 * eased tween. When the last tween finishes, or at once if no objects were resolved, Complete is
 * set and listeners are notified. Reset writes the start scale back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core;
using Core.Interfaces.UI.Popups.Animations;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Core.Common.Objects.Animations.Popups
{
	[ObjectTag("PopupScaleAnimation")]
	public class PopupScaleAnimation : GameObject, IPopupAnimation
	{
		private readonly Anchor _ScaleOriginAnchor;
		private readonly Vector2 _StartScale;
		private readonly Vector2 _EndScale;
		private readonly TimeSpan _Duration;
		private readonly bool _RelativeScaleOrigin;
		private readonly Func<float, float> _Ease;
		/// <summary>
		/// Kept in step with the anchor only when an anchor is configured: SetScaleOrigin reloads
		/// it from the anchor's current position before each object is animated.
		/// </summary>
		private Vector2 _ScaleOrigin;

		public bool Complete { get; private set; }

		public TimeSpan StartTime { get; }

		private readonly List<string> _ObjectNames = new List<string>();
		private readonly Tweener _Tweener = new Tweener( true );
		private readonly List<IPopupAnimationListener> _Listeners = new List<IPopupAnimationListener>();
		private readonly List<GameObject> _ObjectsToAnimate = new List<GameObject>();


		public PopupScaleAnimation( ParsedPackage package ) : base( package, true, true )
		{
			var objectNames = package.GetArray<string>( "ObjectNames" );
			if ( objectNames == null ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have any ObjectNames defined" );
			}

			_ObjectNames.AddRange( objectNames );

			if ( !package.TryGetValue( "StartScale", out _StartScale ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have a StartScale defined" );
			}
			if ( !package.TryGetValue( "EndScale", out _EndScale ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have an EndScale defined" );
			}

			//apply the scale origin
			if ( package.TryGetValue( "ScaleOriginAnchor", out string anchorName ) ) {
				_ScaleOriginAnchor = Anchor.GetAnchorByName( anchorName, true );
			}
			else if ( !package.TryGetValue( "ScaleOrigin", out _ScaleOrigin ) ) {
				_ScaleOrigin = Anchor.GetAnchorByName( "ScreenContainerC", true ).GetAbsolutePosition();
			}

			// False means the origin is a world position applied through SetWorldScaleOrigin; true
			// means it is handed to the object's own ScaleOrigin property.
			_RelativeScaleOrigin = package.GetValue<bool>( "RelativeScaleOrigin" );
			
			StartTime = TimeSpan.FromSeconds( package.GetValue<float>( "StartTime" ) );
			_Duration = TimeSpan.FromSeconds( package.GetValue<float>( "Duration" ) );
			_Ease = package.GetValue<Func<float, float>>( "Ease" );
		}

		public void Start()
		{
			Tween tween = null;
			foreach ( var o in _ObjectsToAnimate ) {
				tween = AnimateObject( o );
			}
			// Unlike the other popup animations, an empty object list is not an error here: the
			// step completes immediately and listeners are notified synchronously inside Start.
			if ( tween == null ) {
				OnAnimComplete();
				return;
			}

			tween.OnComplete( OnAnimComplete );
		}

		/// <inheritdoc />
		public void SetObjects( Dictionary<string, GameObject> sceneObjects )
		{
			foreach ( var s in _ObjectNames ) {
				if ( !sceneObjects.ContainsKey( s ) ) {
					Logger.Log( Logger.LogType.WARNING, "Given GameObject " + s + " not found in animation " + Name );
					continue;
				}

				var obj = sceneObjects[ s ];
				// Objects that are not IScalable are skipped without a log entry, which keeps the
				// IScalable cast in AnimateObject valid for every list member.
				if ( !( obj is IScalable ) ) {
					continue;
				}

				_ObjectsToAnimate.Add( obj );
			}
		}

		private Tween AnimateObject( GameObject obj )
		{
			SetScaleOrigin( obj );
			// Nine-patch sprites, whether the object itself or the sprites inside a button, have
			// ScaleLocked cleared before their scale is written.
			if ( obj is NinePatchSprite nps ) {
				nps.ScaleLocked = false;
			}
			else if ( obj is Button button ) {
				foreach ( var s in button.AllButtonSprites.Where( s => s != null ).OfType<NinePatchSprite>() ) {
					s.ScaleLocked = false;
				}
			}

			var obj2 = (IScalable) obj;

			// The start scale is written before tweening, so each run begins from it regardless of
			// the object's current scale.
			obj2.ScaleX = _StartScale.X;
			obj2.ScaleY = _StartScale.Y;
			return _Tweener.Tween( obj2, new {
				ScaleX = _EndScale.X,
				ScaleY = _EndScale.Y
			}, (float) _Duration.TotalSeconds, 0, true ).Ease( _Ease );
		}

		/// <summary>
		///     Called at the end of the animation to notify all listeners
		/// </summary>
		private void OnAnimComplete()
		{
			Complete = true;
			for ( var i = _Listeners.Count - 1; i >= 0; i-- ) {
				_Listeners[ i ].OnAnimationComplete();
			}
		}

		/// <inheritdoc />
		public void Stop()
		{
			_Tweener.CancelAndComplete();

			Complete = true;
		}

		/// <inheritdoc />
		public void Reset()
		{
			Complete = false;
			// Does not throw on an empty list, matching Start's handling of no objects.
			foreach ( var o in _ObjectsToAnimate.OfType<IScalable>() ) {
				o.ScaleX = _StartScale.X;
				o.ScaleY = _StartScale.Y;
			}
		}

		private void SetScaleOrigin( GameObject obj )
		{
			if ( _ScaleOriginAnchor != null ) {
				_ScaleOrigin = _ScaleOriginAnchor.GetAbsolutePosition();
			}

			if ( _RelativeScaleOrigin == false ) {
				obj.SetWorldScaleOrigin( _ScaleOrigin );
				return;
			}

			//allows for scaling around a relative point (i.e. scaling around a buttons bottom centre relative to the button)
			switch ( obj ) {
				case Button button: {
					foreach ( var s in button.AllButtonSprites.Where( s => s != null ) ) {
						s.ScaleOrigin = _ScaleOrigin;
					}
				}
					break;
				case Sprite sprite: {
					sprite.ScaleOrigin = _ScaleOrigin;
				}
					break;
				case IScaleOrigin scaleOriginSetter: {
					scaleOriginSetter.ScaleOrigin = _ScaleOrigin;
				}
					break;
			}
		}

		#region notifier

		/// <inheritdoc />
		public void RegisterListener( IPopupAnimationListener listener )
		{
			if ( !_Listeners.Contains( listener ) ) {
				_Listeners.Add( listener );
			}
		}

		/// <inheritdoc />
		public void DeregisterListener( IPopupAnimationListener listener )
		{
			if ( _Listeners.Contains( listener ) ) {
				_Listeners.Remove( listener );
			}
		}

		#endregion

		public override void Update( TimeSpan timeSinceLastUpdate ) {}

		/// <inheritdoc />
		public override void Dispose()
		{
			base.Dispose();
			_Listeners.Clear();

			_Tweener.Cancel();
			_Tweener.Dispose();

			_ObjectsToAnimate.Clear();
		}
	}
}
