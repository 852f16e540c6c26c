/*
 * Contract for a world-map instance that takes a mediator, stores scenes it can look up by name or
 * optionally remove, and holds a popup. It notifies IWorldMapCompleteListener subscribers, and
 * CloseWorldMap takes the same town and slot pair they receive.
 */
using System;
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.Popups;
using Kraken.Core.Interfaces;

namespace Core.Interfaces.WorldMap
{
	public interface IWorldMapInstance : Kraken.Core.Interfaces.IDisposable, INotifier<IWorldMapCompleteListener>
	{
		void  SetMediator(IMediator mediator);
		
		T AddScene<T>(T scene) where T : INameable;
		T GetScene<T>(string sceneName = null, bool remove = false) where T : INameable;
		
		T SetPopup<T>(T popup) where T : IPopup, IEnable;
		T GetPopup<T>() where T : IPopup, IEnable;

		void CloseWorldMap(TownData townData, TownSlotData slotData);

		void Create();
		void Start ();
	}
}
