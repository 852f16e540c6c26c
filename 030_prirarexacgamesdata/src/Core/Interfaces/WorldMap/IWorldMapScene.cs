/*
 * World-map scene whose CanMove flag is settable while Moving is read-only; it tracks the current
 * town and shows or hides markers.
 */
using System;
using Core.Interfaces.Core;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.WorldMap
{
	public interface IWorldMapScene : Kraken.Core.Interfaces.IDisposable, INameable, IItemBag
	{
		bool            CanMove { get; set; }
		bool            Moving  { get; }
		void           SetCurrentTown(string currentTownId);
		void           SpawnMarkers();
		void           HideMarkers ();
	}
}
