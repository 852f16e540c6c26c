/*
 * Builds a town scene from the package named after the town id and fetches its mover, robber,
 * bonzo and building objects once, in the constructor. Callers use it in three ways: SetTownData
 * pushes server town data into the buildings, SetTargetBuilding points the mover and robber at a
 * building's door, and SetEnabled switches interactivity on or off. The building lists are cached
 * at construction, so SetTownData and SetTargetBuilding only see buildings that existed when the
 * scene was loaded.
 */
using System.Linq;
using Core.Common.Helper;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Interfaces.Core.Data;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Store.States;
using Core.Interfaces.Towns.Objects.Buildings;
using Core.Interfaces.Towns.Objects.Characters;
using Core.Interfaces.Towns.Objects.Movement;
using Core.Resources;
using Kraken.Core.Layout;
using LayoutIO = Kraken.Core.Layout.LayoutIo;

namespace TownCore.Scenes
{
    public class TownScene : Scene
    {
        private readonly IRobber _Robber;
        
        private readonly IBonzo _Bonzo;
        
        private readonly ITownMover _Mover;

        public bool SceneMoved => _Mover.Moving;

        private readonly System.Collections.Generic.List<IHeistBuilding> _HeistBuildings;

        private readonly System.Collections.Generic.List<ISlotBuilding> _SlotBuildings;
        
        /// <summary>
        /// The package key is the town id followed by "Scene", so a town id "T1" loads "T1Scene".
        /// </summary>
        public TownScene(string townId) : base(LayoutIO.GetLoadedPackage($"{townId}Scene"), true, false)
        {
            _Mover = this.Get<ITownMover>();
            
            _Robber = this.Get<IRobber>();
            _Bonzo = this.Get<IBonzo>();
            // Bonzo receives the same robber instance that SetTargetBuilding later aims at
            // building doors.
            _Bonzo.SetRobber(_Robber);

            _HeistBuildings = this.GetAll<IHeistBuilding>().ToList();
            _SlotBuildings = this.GetAll<ISlotBuilding>().ToList();
        }

        /// <summary>
        /// Each cached building is matched to server data by ID. A building with no matching entry
        /// keeps the values it already had.
        /// </summary>
        public void SetTownData(TownData townData, UserProgressionData userProgressionData, long levelsRequiredPerTown)
        {
            foreach(var heistBuilding in _HeistBuildings)
            {
                var building = townData.HeistData.FirstOrDefault(s => s.ID == heistBuilding.Id);
                if (building != null)
                {
                    heistBuilding.SetCost(building.Cost);
                    heistBuilding.SetStarRating(building.StarRating);
                }
            }

            for (var i = 0; i < _SlotBuildings.Count; i++)
            {
                var slotBuilding = _SlotBuildings[i];

                var building = townData.SlotData.FirstOrDefault(s => s.ID == slotBuilding.Id);

                if (building != null)
                {
                    slotBuilding.SetUnlocked(building.Unlocked);

                    // idx starts at the array length. If the current town is not in UnlockedTowns,
                    // it counts as one past the last unlocked town.
                    var idx = userProgressionData.UnlockedTowns.Length;

                    for (var j = 0; j < userProgressionData.UnlockedTowns.Length; j++)
                    {
                        if (userProgressionData.UnlockedTowns[j] != userProgressionData.CurrentTown) continue;

                        idx = j;
                        break;
                    }

                    // The required level is the slot's unlock cost plus the town's index times the
                    // levels per town. For example, UnlockCost 5, idx 2 and levelsRequiredPerTown
                    // 10 give 5 + 20 = 25. Both parts are cast to int before they are added.
                    var levelDif = (int)building.UnlockCost + (int)(idx * levelsRequiredPerTown);

                    slotBuilding.SetLevelRequired(levelDif);
                    slotBuilding.SetBetMultiplier(building.StakeEntryMultiplier);
                }
            }
        }

        public void SetTargetBuilding(string id, bool immediate = false)
        {
            // Heist buildings are searched first, so a slot building is found only when no heist
            // building has that id. The cast gives both lists one IBuilding result type.
            var building  = (IBuilding)_HeistBuildings.FirstOrDefault(s=> s.Id.Equals(id)) ?? _SlotBuildings.FirstOrDefault(s => s.Id.Equals(id));

            // An unknown id leaves the mover and robber on their current targets.
            if (building == null) return;
            
            // The mover goes to the door position and the robber to the door offset, both with the
            // same immediate flag.
            _Mover.SetTarget(building.DoorPosition, immediate);
            _Robber.SetTarget(building.DoorOffset, immediate);
        }

        public void SetEnabled(bool toEnable)
        {
            // This list is queried on each call, unlike the cached building lists, so it covers
            // every IEnable in the scene at the time of the call.
            foreach (var enable in this.GetAll<IEnable>())
            {
                enable.SetEnabled(toEnable);
            }
            
            EnableButtons(toEnable);
        }
        
        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
