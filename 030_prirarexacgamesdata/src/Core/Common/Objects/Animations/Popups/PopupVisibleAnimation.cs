/*
 * Switches a set of named scene objects to a given visibility after a delay, as one timed step of
 * a popup animation configured from a layout package. Nothing changes gradually: Start schedules a
 * single timed callback for the duration. When that callback fires, each resolved object gets the
 * end visibility, and then Complete is set and listeners are notified. Stop and Dispose cancel the
 * callback through its group name, and Reset restores the start visibility.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.UI.Popups.Animations;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;

namespace Core.Common.Objects.Animations.Popups
{
	[ObjectTag("PopupVisibleAnimation")]
	public class PopupVisibleAnimation : GameObject, IPopupAnimation
	{
		private readonly bool _StartVisibility;
		private readonly bool _EndVisibility;
		/// <summary>
		/// The delay before the visibility switch, not the length of a transition.
		/// </summary>
		private readonly TimeSpan _Duration;

		public bool Complete { get; private set; }

		public TimeSpan StartTime { get; }

		private readonly List<IPopupAnimationListener> _Listeners = new List<IPopupAnimationListener>();
		private readonly List<string> _ObjectNames = new List<string>();

		private readonly List<GameObject> _ObjectsToAnimate = new List<GameObject>();

		/// <summary>
		/// Throws BadLayoutXML when ObjectNames, StartVisibility or EndVisibility is missing; no
		/// Ease value is read for this step.
		/// </summary>
		public PopupVisibleAnimation( ParsedPackage package ) : base( package, true, true )
		{
			var objectNames = package.GetArray<string>( "ObjectNames" );
			if ( objectNames == null ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have any ObjectNames defined" );
			}

			_ObjectNames.AddRange( objectNames );

			if ( !package.TryGetValue( "StartVisibility", out _StartVisibility ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have a StartVisibility defined" );
			}
			if ( !package.TryGetValue( "EndVisibility", out _EndVisibility ) ) {
				throw new BadLayoutXML( "Given animation " + Name + " does not have an EndVisibility defined" );
			}

			StartTime = TimeSpan.FromSeconds( package.GetValue<float>( "StartTime" ) );
			_Duration = TimeSpan.FromSeconds( package.GetValue<float>( "Duration" ) );
		}

		public void Start()
		{
			// The callback object is not stored. The group name, Name followed by "-Animation", is
			// the only handle Stop and Dispose use to cancel it, so animations sharing a Name also
			// share that group.
			new TimedCallback( _Duration, OnVisibilityTimerComplete, Name + "-Animation", TimedCallback.CallbackLevel.Game );
		}

		private void OnVisibilityTimerComplete()
		{
			foreach ( var o in _ObjectsToAnimate ) {
				o.Visible = _EndVisibility;
			}

			OnAnimComplete();
		}

		/// <summary>
		///     Called at the end of the animation to notify all listeners
		/// </summary>
		private void OnAnimComplete()
		{
			Complete = true;
			// Walks the list backwards so that a listener removing itself during the callback does
			// not cause another listener to be skipped.
			for ( var i = _Listeners.Count - 1; i >= 0; i-- ) {
				_Listeners[ i ].OnAnimationComplete();
			}
		}

		/// <inheritdoc />
		public void Stop()
		{
			TimedCallbackManager.CancelGroup( Name + "-Animation", true );
		}

		/// <inheritdoc />
		public void Reset()
		{
			// Throws until SetObjects has resolved at least one object.
			if ( _ObjectsToAnimate.Count == 0 ) {
				throw new ArgumentOutOfRangeException( nameof( _ObjectsToAnimate ), "There are no objects to reset in PopupVisibilityAnimation " + Name + " - did you call SetObjects?" );
			}
			Complete = false;
			foreach ( var o in _ObjectsToAnimate ) {
				o.Visible = _StartVisibility;
			}
		}

		/// <inheritdoc />
		public void SetObjects( Dictionary<string, GameObject> sceneObjects )
		{
			// Any GameObject is accepted; missing names are logged and skipped, and repeated calls
			// append to the list.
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
			TimedCallbackManager.CancelGroup( Name + "-Animation", false );
		}
	}
}
