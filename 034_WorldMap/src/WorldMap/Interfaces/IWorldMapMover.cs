/*
 * Declares the contract for the world map mover: anchor setup, an enabled switch, a moving flag,
 * looking at a position with an optional immediate jump, and mover listeners.
 */
using System.Collections.Generic;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using WorldMap.Interfaces.Listeners;

namespace WorldMap.Interfaces
{
	public interface IWorldMapMover : INameable , Core.Interfaces.Core.INotifier<IWorldMapMoverListener> , IDisposable
	{
		void SetAnchors( Anchor rootAnchor , List<Anchor> columnAnchors );

		bool Enabled { get; set; }
		
		bool Moving { get; }

		void LookatPosition(Vector2 position, bool immediate = false);
	}
}
