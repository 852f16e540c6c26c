/*
 * Holds the live state of one town. SetData takes the town and progression data, disposes any
 * previous scene, builds a fresh TownScene using the economy's levels-per-town value, then reads
 * the background music and building list from that scene. SetEnabled, building targeting and
 * SceneMoved all forward to that scene, so SetData must run before any of them. Registered
 * listeners hear about town completion through the notifier. Dispose tears down the scene and
 * drops every listener.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Data.Town;
using Core.Interfaces;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Server.Economy;
using Core.Interfaces.Towns.Instance;
using Core.Interfaces.Towns.Objects.Buildings;
using Kraken.Core.GameLogic.States;
using TownCore.Scenes;
using TownCore.States;

namespace TownCore.Instance
{
    public sealed class TownInstance : Kraken.Core.Object, ITownInstance
    {
        /// <summary>
        /// TownCompleted dispatches through this notifier using the ITownCompleteListener type,
        /// even though listeners are registered as ITownListener.
        /// </summary>
        private readonly Notifier<ITownListener> _Notifier = new Notifier<ITownListener>();
        public IMediator Mediator { get; set; }
        public string Id { get; private set; }
        public bool HighRoller { get; private set; }
        public TownData TownData { get; private set; }
        public List<IBuilding> Buildings { get; private set; }
        public UserProgressionData UserProgressionData;
        public void SetData(TownData townData, UserProgressionData userProgressionData, string buildingArrivedFrom = "")
        {
            UserProgressionData = userProgressionData;
            TownData = townData;
            Id = TownData.ID;
            HighRoller = TownData.HighRoller;
            // Disposing the old scene first lets a second SetData call swap towns without leaving
            // the previous scene alive; the null-conditional covers the first call.
            TownScene?.Dispose();
            TownScene = new TownScene(Id) { Visible = true };
            // Mediator must be assigned before SetData, because the server economy is fetched
            // through it here.
            IServerEconomy level = Mediator.GetService<Core.Interfaces.Server.IServer>().Economy;
            var levelsPerTown = level.LevelsRequiredPerTown;
            TownScene.SetTownData(TownData, UserProgressionData, levelsPerTown);
            TownScene.SetEnabled(true);
            // Background music is looked up in the new scene by a name containing BackgroundMusic.
            MusicData = TownScene.Get<IMusicData>(s => s.Name.Contains("BackgroundMusic"));
            Buildings = TownScene.GetAll<IBuilding>().ToList();
            // A null or empty building id skips targeting; otherwise the scene targets that
            // building with immediate passed as true.
            if (!string.IsNullOrEmpty(buildingArrivedFrom))
            {
                SetTargetBuilding(buildingArrivedFrom, true);
            }
        }

        public bool SceneMoved => TownScene.SceneMoved;
        public TownCore.Scenes.TownScene TownScene { get; set; }
        public IMusicData MusicData { get; private set; }
        public void SetEnabled(bool toEnable)
        {
            TownScene.SetEnabled(toEnable);
        }

        public void SetTargetBuilding(string id, bool immediate = false)
        {
            TownScene.SetTargetBuilding(id, immediate);
        }

        public void Start()
        {
            GameStateService.StartState(new GSAppUpdate(Mediator));
        }

        public void TownCompleted(TravelDestination destination, string id = "")
        {
            // The scene is retargeted before listeners are notified, so any listener reacting to
            // completion finds the target already set.
            SetTargetBuilding(id, false);
            _Notifier.Invoke<ITownCompleteListener>(s => s.OnTownComplete(destination, id));
        }
        public override void Dispose()
        {
            TownScene?.Dispose();
            // With the scene nulled, a repeat Dispose or a later SetData skips the old dispose,
            // but SetEnabled, SetTargetBuilding and SceneMoved would throw until SetData runs
            // again.
            TownScene = null;
            _Notifier.Clear();
        }

        public void RegisterListener(ITownListener listener)
        {
            _Notifier.Add(listener);
        }

        public void DeregisterListener(ITownListener listener)
        {
            _Notifier.Remove(listener);
        }
    }
}
