/*
 * Declares a scalable, disposable set of town unlock slots built from a town id, high-roller flag,
 * slot data and mediator, with input toggling and slot listeners.
 */
using System.Collections.Generic;
using Core.Data.Server.Town;
using Core.Interfaces;
using Core.Interfaces.Core;
using Core.Interfaces.WorldMap;
using Kraken.Core.Interfaces;

namespace WorldMap.Interfaces.Popup
{
    public interface IWorldMapUnlockables : IScalable , IDisposable , INotifier<IWorldMapSlotListener>
    {
        void CreateSlots( string townId , bool highRoller , List<TownSlotData> slotData , IMediator mediator );

        void SetInputEnabled(bool toEnable);
    }
}
