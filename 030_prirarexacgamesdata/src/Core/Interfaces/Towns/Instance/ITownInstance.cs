/*
 * Contract for a town: it holds town data, buildings and music, and notifies town listeners.
 * SetData supplies town data and user progression data, and can name the building arrived from.
 * Start, SetEnabled and SetTargetBuilding drive the town, and TownCompleted reports a finish with
 * its destination.
 */
using System;
using System.Collections.Generic;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Data.Town;
using Core.Interfaces.Core;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Towns.Objects.Buildings;

namespace Core.Interfaces.Towns.Instance
{
    public interface ITownInstance : IDisposable, INotifier<ITownListener>
    {
        string Id { get; }
        TownData TownData { get; }
        bool HighRoller { get; }
        bool SceneMoved { get; }
        List<IBuilding> Buildings { get; }
        void SetData(TownData townData, UserProgressionData userProgressionData, string buildingArrivedFrom = "");
        IMusicData MusicData { get; }
        void SetEnabled(bool toEnable);
        void SetTargetBuilding(string id, bool immediate = false);
        void Start();
        void TownCompleted(TravelDestination destination, string id = "");
    }
}
