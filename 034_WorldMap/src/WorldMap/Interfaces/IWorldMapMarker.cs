/*
 * Declares the contract for a world map town marker: its map position and town id, spawn and
 * dismiss calls, a current-town switch, and three listener kinds.
 */
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;
using OpenTK;
using WorldMap.Interfaces.Listeners;

namespace WorldMap.Interfaces
{
	public interface IWorldMapMarker : INameable , IDisposable , INotifier<IWorldMapTownListener> , INotifier<IWorldMapFocusListener>, INotifier<IWorldMapMarkerListener>
	{
		Vector2 GlobalPosition { get; }
		string  TownId         { get; }

		void Spawn( );

		void Dismiss( );

		void SetCurrentTown( bool isCurrentTown );
	}
}
