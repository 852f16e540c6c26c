/*
 * Holds the world map's scenes, its one popup and the listeners told when the map closes, and
 * launches the main world map game state. Start passes whatever mediator SetMediator stored, so
 * SetMediator should be called first. Dispose tears everything down once.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.WorldMap;
using Core.Interfaces.WorldMap.Popup;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using WorldMap.Scenes;
using WorldMap.States;

namespace WorldMap.Instance{
	public class WorldMapInstance : Object, IWorldMapInstance
	{
		private readonly List<IWorldMapCompleteListener> _Listeners = new List<IWorldMapCompleteListener>( );
		private readonly List<Scene>                     _Scenes    = new List<Scene>( );

		private IWorldMapPopup _WorldMapPopup;
		private IMediator      _Mediator;

		public void SetMediator( IMediator mediator )
		{
			_Mediator = mediator;
		}

		public T AddScene<T>( T scene ) where T : INameable
		{
			_Scenes.Add( scene as Scene );
			return scene;
		}

		public T GetScene<T>( string sceneName = null, bool remove = false ) where T : INameable
		{
			// A null or empty name matches the first scene of type T. First throws if no scene
			// matches.
			return _Scenes.OfType<T>( ).First( s => s.Name.Equals( sceneName ) || string.IsNullOrEmpty( sceneName ) );
		}


		public T SetPopup<T>( T popup ) where T : IPopup, Core.Interfaces.Core.Input.IEnable
		{
			// Stores and returns the same popup. The cast throws if the popup does not implement
			// IWorldMapPopup.
			return (T) ( _WorldMapPopup = (IWorldMapPopup) popup );
		}

		public T GetPopup<T>( ) where T : IPopup, Core.Interfaces.Core.Input.IEnable
		{
			return (T) _WorldMapPopup;
		}

		public void Create( )
		{
			AddScene<WorldMapScene>(new WorldMapScene());
		}

		public void Start()
		{
			GameStateService.StartState( new GSWorldMapMain( _Mediator ) );
		}

		public IWorldMapPopup GetWorldMapPopup()
		{
			return _WorldMapPopup;
		}

		public void CloseWorldMap( TownData townData , TownSlotData slotData )
		{
			// Walking backwards lets a listener deregister itself during its callback without the
			// next listener being skipped.
			for( int i = _Listeners.Count - 1 ; i >= 0 ; i-- )
			{
				_Listeners[i].OnWorldMapComplete( townData , slotData );
			}
		}


		public void RegisterListener( IWorldMapCompleteListener listener )
		{
			// Duplicates are ignored, so each listener is called once per close.
			if( !_Listeners.Contains( listener ) )
			{
				_Listeners.Add( listener );
			}
		}

		public void DeregisterListener( IWorldMapCompleteListener listener )
		{
			if( _Listeners.Contains( listener ) )
			{
				_Listeners.Remove( listener );
			}
		}

		public override void Dispose()
		{
			// Repeated calls return here, so asset packs are not unloaded twice.
			if (IsDisposed())
			{
				return;
			}
			
			AssetPack.UnloadAssetPack("WorldMap");
			AssetPack.UnloadAssetPack("AWorldMap");
			AssetPack.UnloadAssetPack("XWorldMap");
			AssetPack.UnloadAssetPack("PlayerJourneyPagesWorldMap");
			AssetPack.UnloadAssetPack("HighRollerPopup.pack");
			AssetPack.UnloadAssetPack("XHighRollerPopup.pack");

			foreach (var scene in _Scenes)
			{
				scene.Dispose();
			}
			// Both lists are emptied after the scenes are disposed, so later lookups find nothing
			// and CloseWorldMap notifies no one.
			_Scenes.Clear();
			_Listeners.Clear();
			_Disposed = true;
		}

		public override bool IsDisposed()
		{
			return _Disposed;
		}
	}
}
