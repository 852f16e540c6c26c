/*
 * Drives one town marker on the world map, made of a pointer, a flag and a button found in its
 * layout package by names prefixed with the town id. Spawn waits a random delay, then tweens all
 * three parts up to the scale chosen by SetCurrentTown, so SetCurrentTown must run first. Dismiss
 * tweens the parts back to zero. While the marker is the current town and fully spawned, Update
 * bobs its anchor along a sine wave. Button releases notify town or focus listeners, and a
 * finished spawn notifies marker listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Data.GameEvents;
using Core.Interfaces.Core.GameEvents;
using Kraken.Core;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Glide;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Numbers;
using OpenTK;
using WorldMap.Interfaces;
using WorldMap.Interfaces.Listeners;

namespace WorldMap.Objects.Map
{
	[ObjectTag("WorldMapMarker")]
	public class WorldMapMarker : GameObject , IWorldMapMarker
	{
		/// <summary>
		/// Taken from the flag sprite's centre, so it follows the flag rather than the anchor.
		/// </summary>
		public Vector2 GlobalPosition => _Flag.GetCenterPosition();

		public string TownId => _TownId;

		private readonly List<IWorldMapTownListener> _Listeners       = new List<IWorldMapTownListener>();
		private readonly List<IWorldMapFocusListener> _FocusListeners = new List<IWorldMapFocusListener>();
		private readonly List<IWorldMapMarkerListener> _MarkerListeners = new List<IWorldMapMarkerListener>( );

		private readonly Sprite       _Pointer;
		private readonly Sprite       _Flag;
		private readonly Button       _Button;
		private readonly Random _Rng            = new Random();
		private readonly string       _TownId;
		/// <summary>
		/// Used only for spawn scaling; CancelAnimation and Dispose cancel it, while the dismiss
		/// tween runs on Tweener.Global instead.
		/// </summary>
		private readonly Tweener      _Tweener  = new Tweener( true );
		private readonly List<GameObject>     _CreatedObjects;
		private readonly Anchor       _PointAnchor;
		private readonly Anchor       _MarkerAnchor;
		private readonly Rect         _TargetSize;
		private          bool         _CurrentTown;
		private          bool         _Spawned;
		/// <summary>
		/// Scale that Spawn tweens to; it stays 0 until SetCurrentTown runs.
		/// </summary>
		private          float        _TargetScale;
		private readonly Vector2      _Direction;
		private readonly Vector2      _MidPoint;
		private readonly Vector2      _OriginalOffset;
		private readonly float        _SineAmplitude;
		private readonly float        _DefaultScale;
		private readonly int          _MinSpawnTime;
		private readonly int          _MaxSpawnTime;
		private readonly float        _SpawnScaleTime;
		private readonly float        _DismissScaleTime;

		/// <summary>
		/// Never reset, so bobbing resumes from its last phase.
		/// </summary>
		private TimeSpan _SineTime;
		/// <summary>
		/// True from the start of a spawn or dismiss until its tween completes; it blocks Spawn and
		/// pauses bobbing.
		/// </summary>
		private bool     _Transitioning;
		private bool     _OnScreen;

		public WorldMapMarker( ParsedPackage package ) : base( package , true , false )
		{
			_TownId          = package.GetValue<string>( "Id" );
			_PointAnchor     = Anchor.GetAnchorByName( TownId + "MarkerAnchor" , true );
			ParentAnchor     = _PointAnchor;
			_CreatedObjects  = package.GetKrakenObjects();

			// Reads Id again, and throws BadLayoutXML when TryGetValue reports it absent.
			if( !package.TryGetValue( "Id" , out _TownId ) )
			{
				throw new BadLayoutXML("WorldMapMarker needs an \"Id\" field for the Town ID!");
			}

			// Parts are looked up by town-prefixed names: for town id X, the layout needs XPointer
			// and XButton, and the code also reads XFlag and XMapButtonAnchor.
			_Pointer         = _CreatedObjects.FirstOrDefault( s => s.Name.Equals(TownId + "Pointer") ) as Sprite;

			if( _Pointer == null )
			{
				throw new BadLayoutXML(TownId + "Marker needs a sprite called " + TownId + "Pointer!");
			}

			_Flag            = _CreatedObjects.FirstOrDefault( s => s.Name.Equals(TownId + "Flag") ) as Sprite;
			_Button          = _CreatedObjects.FirstOrDefault( s => s.Name == TownId + "Button" ) as Button;
			
			if( _Button == null )
			{
				throw new BadLayoutXML(Name + " needs to have a Button called " + TownId + "Button");
			}
			
			_MarkerAnchor = _CreatedObjects.FirstOrDefault( s => s.Name.Equals(TownId + "MapButtonAnchor") ) as Anchor;

			// Optional tunables fall back to defaults; MinSpawnTime and MaxSpawnTime are
			// milliseconds and bound Spawn's random delay.
			if (!package.TryGetValue("SineAmplitude", out _SineAmplitude))
			{
				_SineAmplitude = 10f;
			}

			 if (!package.TryGetValue("DefaultScale", out _DefaultScale))
			{
				_DefaultScale = 0.7f;
			}

			 if (!package.TryGetValue("MinSpawnTime", out _MinSpawnTime))
			{
				_MinSpawnTime = 300;
				
			}

			if (!package.TryGetValue("MaxSpawnTime", out _MaxSpawnTime))
			{
				_MaxSpawnTime = 700;
			}

			if (!package.TryGetValue("SpawnScaleTime", out _SpawnScaleTime))
			{
				_SpawnScaleTime = 0.2f;
			}

			if (!package.TryGetValue("DismissScaleTime", out _DismissScaleTime))
			{
				_DismissScaleTime = 0.275f;
			}

			_TargetSize       = new Rect( Container.GetContainerByName( "ScreenContainer" ).Bounds );
			_OnScreen         = true;
			_Spawned          = false;
			_Transitioning    = false;
			_SineTime         = TimeSpan.Zero;
			_OriginalOffset   = _MarkerAnchor.Offset;
			// Unit vector from the pointer anchor toward the marker anchor; bobbing moves the
			// pointer anchor along this line.
			_Direction        = (_MarkerAnchor.GetAbsolutePosition() - _PointAnchor.GetAbsolutePosition()).Normalized();
			// Centre of the bob: with amplitude 10, this is the anchor's offset shifted 5 units
			// along _Direction.
			_MidPoint         = _PointAnchor.Offset + _Direction * _SineAmplitude / 2;

			// Scaling about the pointer anchor makes the button and flag grow out of, and shrink
			// into, the pin point; the button starts at scale 0 so it stays hidden until Spawn.
			_Button.SetWorldScaleOrigin(_PointAnchor.GetAbsolutePosition());
			_Flag.SetWorldScaleOrigin(_PointAnchor.GetAbsolutePosition());
			_Button.Scale = 0;

			_Button.OnRelease += OnButtonRelease;
		}

		public void Spawn()
		{
			// Ignored while a spawn or dismiss is running, or once the marker is already spawned.
			if( _Transitioning || _Spawned )
			{
				return;
			}

			_Transitioning = true;
			_Button.Scale = 0;
			_Pointer.Scale = 0;
			_Flag.Scale = 0;

			// Random.Next excludes its upper bound, so the defaults give a 300 to 699 ms delay.
			// Every marker puts its callback in the same "MapMarker" group, which CancelAnimation
			// and Dispose cancel.
			new TimedCallback(
				TimeSpan.FromMilliseconds(_Rng.Next(_MinSpawnTime, _MaxSpawnTime)),
				delegate
				{
					List<IScalable> scalableObjects = new List<IScalable>( );
					scalableObjects.AddRange( new List<IScalable> {_Button, _Pointer, _Flag} ); 
				
					
					// All three tweens share _SpawnScaleTime, so completion of the last one marks
					// the whole spawn as done.
					_Tweener.TweenCollection(scalableObjects, 
						new { ScaleX = _TargetScale, ScaleY = _TargetScale }, _SpawnScaleTime)
						.Last()
						.OnComplete(delegate
					{
						_Spawned = true;
						_Button.InputEnabled = true;
						_Transitioning = false;

						// Iterating in reverse lets a listener deregister itself inside
						// MarkerSpawned without skipping another listener.
						for (int i = _MarkerListeners.Count - 1; i >= 0; i--)
						{
							_MarkerListeners[i].MarkerSpawned(this);
						}
					});
				},
				"MapMarker"
			);
		}

		public override void Update( TimeSpan timeSinceLastUpdate )
		{
			// Bob time only advances for the current town, after spawning and outside transitions.
			if( !_CurrentTown || !_Spawned || _Transitioning )
			{
				return;
			}

			_SineTime += timeSinceLastUpdate;

			var position = Equations.CalculateSinePosition( _SineAmplitude, 1f, _SineTime );
			// Adds the sine value along _Direction to the midpoint, so the anchor oscillates along
			// the pointer-to-marker line.
			_PointAnchor.Offset = _MidPoint + _Direction * position;
		}

		public void SetCurrentTown( bool isCurrentTown )
		{
			_CurrentTown = isCurrentTown;
			// With the defaults, the current town grows to 1 and other towns to 0.7.
			_TargetScale = _CurrentTown ? 1 : _DefaultScale;

			// Z is raised only when the marker becomes current; passing false leaves the earlier Z
			// in place.
			if( _CurrentTown )
			{
				_Flag.Z = LayoutOrders.GetZValue("WorldMapMarker1Overlay");
				_Button.Z = LayoutOrders.GetZValue("WorldMapMarker1Bg");
			
			}
		}

		public void Dismiss()
		{
			// A call during the spawn delay or spawn tween returns here, and that spawn still
			// completes.
			if( !_Spawned )
			{
				return;
			}

			_Spawned = false;
			CancelAnimation();
			_Button.InputEnabled = false;
			_Transitioning = true;

			var scalableObjects = new List<IScalable>{ _Button, _Pointer, _Flag } ;

			// Running on Tweener.Global keeps this shrink out of reach of CancelAnimation;
			// _Transitioning clears once the last tween finishes.
			Tweener.Global.TweenCollection(scalableObjects, new { ScaleX = 0f, ScaleY = 0f }, _DismissScaleTime, 0f, true, Ease.BackIn)
				.Last()
				.OnComplete(delegate
				{
					_Transitioning = false;
				});
		}

		private void CancelAnimation()
		{
			_Tweener.Cancel();
			TimedCallbackManager.CancelGroup( "MapMarker" );
		}

		private void OnButtonRelease( ClickableObject button )
		{
			// _OnScreen starts true; when it is false, a tap sends the marker's Position to focus
			// listeners instead of selecting the town.
			if (!_OnScreen)
			{
				foreach (var listener in _FocusListeners)
				{
					listener.OnFocus(Position);
				}
			}
			else
			{
				foreach (var listener in _Listeners)
				{
					listener.OnTownSelect( _TownId );
				}
			}
			// Fired on every release, whichever branch ran.
			Core.GlobalCore.Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.BUTTON_PRESS, Name);
		}

		public void RegisterListener( IWorldMapTownListener listener )
		{
			// Duplicate registrations are ignored, and deregistering an unknown listener does
			// nothing.
			if( !_Listeners.Contains( listener ) )
			{
				_Listeners.Add( listener );
			}
		}

		public void DeregisterListener( IWorldMapTownListener listener )
		{
			if( _Listeners.Contains( listener ) )
			{
				_Listeners.Remove( listener );
			}
		}

		public void RegisterListener( IWorldMapFocusListener listener )
		{
			if( !_FocusListeners.Contains( listener ) )
			{
				_FocusListeners.Add( listener );
			}
		}

		public void DeregisterListener( IWorldMapFocusListener listener )
		{
			if( _FocusListeners.Contains( listener ) )
			{
				_FocusListeners.Remove( listener );
			}
		}

		public override void Dispose()
		{
			base.Dispose();

			// The marker owns every object built from its package and disposes them here.
			foreach( var krakenObject in _CreatedObjects )
			{
				krakenObject.Dispose();
			}

			_CreatedObjects.Clear();
			
			// Stops the spawn tween and any pending spawn callback so neither fires after
			// disposal.
			_Tweener.Cancel();
			_Tweener.Dispose();
			TimedCallbackManager.CancelGroup( "MapMarker" );
			_Listeners.Clear();
			_FocusListeners.Clear();
		}

		public void RegisterListener( IWorldMapMarkerListener listener )
		{
			if ( !_MarkerListeners.Contains( listener ) )
			{
				_MarkerListeners.Add( listener );
			}
		}

		public void DeregisterListener( IWorldMapMarkerListener listener )
		{
			if ( _MarkerListeners.Contains( listener ) )
			{
				_MarkerListeners.Remove( listener );
			}
		}
	}
}
