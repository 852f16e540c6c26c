/*
 * Moves a set of named scene objects from a start offset to an end offset with an easing function,
 * as one step of a popup animation configured from a layout package. After construction,
 * SetObjects resolves the names to scene objects, and Start and Reset throw while none are
 * resolved. Start first snaps each object to the start offset and then tweens it to the end
 * offset. Completion sets Complete and notifies the registered listeners. Reset restores the start
 * offset and clears Complete.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.UI.Popups.Animations;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using OpenTK;

namespace Core.Common.Objects.Animations.Popups
{
	[ObjectTag("PopupOffsetAnimation")]
	public class PopupOffsetAnimation : GameObject, IPopupAnimation
	{
		private readonly Vector2 _StartOffset;
		private readonly Vector2 _EndOffset;
		private readonly TimeSpan _Duration;
		private readonly Func<float, float> _Ease;

		public bool Complete { get; private set; }

		public TimeSpan StartTime { get; }

		private readonly List<IPopupAnimationListener> _Listeners = new List<IPopupAnimationListener>();
		
		private readonly Tweener _Tweener = new Tweener( true );

		private readonly List<GameObject> _ObjectsToAnimate = new List<GameObject>();
		private readonly List<string> _ObjectNames = new List<string>();

		/// <summary>
		/// Throws BadLayoutXML when ObjectNames, StartOffset or EndOffset is missing; the timing
		/// and Ease values are read without such a check.
		/// </summary>
		public PopupOffsetAnimation( ParsedPackage package ) : base( package, true, true )
		{
			var objectNames = package.GetArray<string>( "ObjectNames" );
			if ( objectNames == null ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have any ObjectNames defined" );
			}

			_ObjectNames.AddRange( objectNames );

			if ( !package.TryGetValue( "StartOffset", out _StartOffset ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have a StartOffset defined" );
			}
			if ( !package.TryGetValue( "EndOffset", out _EndOffset ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have an EndOffset defined" );
			}

			StartTime = TimeSpan.FromSeconds( package.GetValue<float>( "StartTime" ) );
			_Duration = TimeSpan.FromSeconds( package.GetValue<float>( "Duration" ) );
			_Ease = package.GetValue<Func<float, float>>( "Ease" );
		}

		public void Start()
		{
			if ( _ObjectsToAnimate.Count == 0 ) {
				throw new ArgumentOutOfRangeException( nameof( _ObjectsToAnimate ), "There are no objects to animate in PopupOffsetAnimation " + Name + " - did you call SetObjects?" );
			}
			// All tweens share one duration and one ease, but only the last object's tween reports
			// completion. The count check guarantees at least one iteration, so tween is set by
			// then.
			Tween tween = null;
			foreach ( var o in _ObjectsToAnimate ) {
				// Writing the start offset first means every run begins from the same place, even
				// if an earlier run left the object elsewhere.
				o.Offset = _StartOffset;
				tween = _Tweener.Tween( o, new {
					Offset = _EndOffset
				}, (float) _Duration.TotalSeconds, 0, true ).Ease( _Ease );
			}

			tween.OnComplete( OnAnimComplete );
		}

		/// <summary>
		///     Called at the end of the animation to notify all listeners
		/// </summary>
		private void OnAnimComplete()
		{
			Complete = true;
			// Walks the list backwards so that a listener removing itself during the callback does
			// not shift an unvisited listener past the loop.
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
			if ( _ObjectsToAnimate.Count == 0 ) {
				throw new ArgumentOutOfRangeException( nameof( _ObjectsToAnimate ), "There are no objects to reset in PopupOffsetAnimation " + Name + " - did you call SetObjects?" );
			}
			Complete = false;
			foreach ( var o in _ObjectsToAnimate ) {
				o.Offset = _StartOffset;
			}
		}

		/// <inheritdoc />
		public void SetObjects( Dictionary<string, GameObject> sceneObjects )
		{
			// Any GameObject is accepted, because Offset is written on GameObject directly.
			// Missing names are logged and skipped, and repeated calls append to the list.
			foreach ( var s in _ObjectNames ) {
				if ( !sceneObjects.ContainsKey( s ) ) {
					Logger.Log( Logger.LogType.WARNING, "Given GameObject " + s + " not found in animation " + Name );
					continue;
				}

				_ObjectsToAnimate.Add( sceneObjects[ s ] );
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

			// Leaves the list empty, so Start and Reset throw until SetObjects is called again.
			_ObjectsToAnimate.Clear();
		}
	}
}
