/*
 * Server town calls: request travel to a town, and fetch full, static, all-towns, stake and
 * progression data. Every fetch takes a forced flag and answers through a typed callback; the
 * stake callback gets a string along with the list. Observers are IServerTownListener subtypes.
 */
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces.Core;
using System;
using System.Collections.Generic;

namespace Core.Interfaces.Server.Town
{
    public interface IServerTown : IServerService, INotifier<IServerTownListener>
    {
        void RequestTownTravel(Action<TownTravelResponseData> onComplete, string townId );

        void GetFullTownData(string townID, Action<TownData> onComplete, bool forced);

        void GetTownData(string townID, Action<TownStaticData> onComplete, bool forced);

        void GetAllTownsData(Action<List<TownStaticData>> onComplete, bool forced);

        void GetTownStakeData(string townId, Action<string,List<StakeData>> onComplete, bool forced);
        void GetTownProgressionData(string townID, Action<TownProgressionData> onComplete, bool forced);
    }
}
