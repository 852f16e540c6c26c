/*
 * Buildings shown for one town ID, animated in, out, or stopped.
 */
using System;

namespace Core.Interfaces.WorldMap.Popup
{
	public interface IWorldMapPopupBuildings : Kraken.Core.Interfaces.IDisposable
	{
		void Initialise(string townId);
		
		void AnimateIn();
		void AnimateOut();
		void StopAnimation();
	}
}
