/*
 * Drives a set of named scene objects from one colour to another as one step of a popup animation,
 * with every setting read from a layout package. The constructor reads the names, colours and
 * timing. SetObjects must then resolve those names against the scene, because Start and Reset
 * throw while no objects are resolved. Start tweens each object's Colour towards the end colour,
 * and when the tween finishes OnAnimComplete sets Complete and calls every registered listener.
 * Reset writes the start colour back and clears Complete, so the step can run again.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.UI.Popups.Animations;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Interfaces;

namespace Core.Common.Objects.Animations.Popups
{
	[ObjectTag("PopupColourAnimation")]
	public class PopupColourAnimation : GameObject, IPopupAnimation
	{
		private readonly Colour _StartColour;
		private readonly Colour _EndColour;
		private readonly TimeSpan _Duration;
		private readonly Func<float, float> _Ease;

		public bool Complete { get; private set; }

		public TimeSpan StartTime { get; }

		/// <summary>
		/// Names come from the package and are only resolved to scene objects when SetObjects runs.
		/// </summary>
		private readonly List<string> _ObjectNames = new List<string>();
		private readonly Tweener _Tweener = new Tweener( true );

		private readonly List<IPopupAnimationListener> _Listeners = new List<IPopupAnimationListener>();

		/// <summary>
		/// Filled by SetObjects and empty until then; Dispose empties it again.
		/// </summary>
		private readonly List<IColourable> _ObjectsToAnimate = new List<IColourable>();


		/// <summary>
		/// Throws BadLayoutXML when ObjectNames, StartColour or EndColour is missing; StartTime,
		/// Duration and Ease are read without such a check.
		/// </summary>
		public PopupColourAnimation( ParsedPackage package ) : base( package, true, true )
		{
			var objectNames = package.GetArray<string>( "ObjectNames" );
			if ( objectNames == null ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have any ObjectNames defined" );
			}

			_ObjectNames.AddRange( objectNames );

			if ( !package.TryGetValue( "StartColour", out _StartColour ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have a StartColour defined" );
			}
			if ( !package.TryGetValue( "EndColour", out _EndColour ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have an EndColour defined" );
			}

			StartTime = TimeSpan.FromSeconds( package.GetValue<float>( "StartTime" ) );
			_Duration = TimeSpan.FromSeconds( package.GetValue<float>( "Duration" ) );
			_Ease = package.GetValue<Func<float, float>>( "Ease" );
		}

		/// <inheritdoc />
		public void SetObjects( Dictionary<string, GameObject> sceneObjects )
		{
			// Appends to the existing list without clearing it first. Names absent from the scene,
			// or whose object is not IColourable, are logged and skipped instead of failing.
			foreach ( var s in _ObjectNames ) {
				if ( !sceneObjects.ContainsKey( s ) ) {
					Logger.Log( Logger.LogType.WARNING, "Given GameObject " + s + " not found in animation " + Name );
					continue;
				}

				var obj = sceneObjects[ s ] as IColourable;
				if ( obj == null ) {
					Logger.Log( Logger.LogType.WARNING, "Given GameObject " + s + " is not of type IColourable!" );
					continue;
				}

				_ObjectsToAnimate.Add( obj );
			}
		}

		public void Start()
		{
			if ( _ObjectsToAnimate.Count == 0 ) {
				throw new ArgumentOutOfRangeException( nameof( _ObjectsToAnimate ), "There are no objects in PopupColourAnimation " + Name + " - did you call SetObjects?" );
			}
			// Each object gets its own tween with the same duration, but only the tween of the
			// last object is hooked to OnAnimComplete. The count check above guarantees at least
			// one pass through the loop, so tween is set by the time OnComplete is called.
			Tween tween = null;
			foreach ( var o in _ObjectsToAnimate ) {
				tween = _Tweener.Tween( o, new {
					Colour = _EndColour
				}, (float) _Duration.TotalSeconds, 0, true );
			}

			tween.OnComplete( OnAnimComplete );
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
				throw new ArgumentOutOfRangeException( nameof( _ObjectsToAnimate ), "There are no objects to reset in PopupColourAnimation " + Name + " - did you call SetObjects?" );
			}
			Complete = false;
			foreach ( var o in _ObjectsToAnimate ) {
				o.Colour = _StartColour;
			}
		}

		/// <summary>
		///     Called at the end of the animation to notify all listeners
		/// </summary>
		private void OnAnimComplete()
		{
			Complete = true;
			// Walks the list backwards so that a listener that deregisters itself inside
			// OnAnimationComplete does not cause the next listener to be skipped.
			for ( var i = _Listeners.Count - 1; i >= 0; i-- ) {
				_Listeners[ i ].OnAnimationComplete();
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
			// After this the object list is empty, so Start and Reset throw until SetObjects is
			// called again.
			base.Dispose();
			_Listeners.Clear();

			_Tweener.Cancel();
			_Tweener.Dispose();

			_ObjectsToAnimate.Clear();
		}
	}
}
