/*
 * Builds the lobby's list of towns and their heists by scanning stored assemblies for types that
 * carry ScenarioAttribute. StoreAssemblies must run once before GetData. GetData passes each
 * assembly through GetTownInformation, merges towns that share an ID across assemblies and skips
 * heists whose ID it already collected. It then sorts towns and heists by the number inside their
 * IDs. The merge works because TownScenarioData compares and hashes by ID only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Common.Attributes.Heist;

namespace Core.Data.Heists
{
    /// <summary>
    /// Holds one heist's ID, its display name and the scenario type that declared it, all fixed at
    /// construction.
    /// </summary>
    public class HeistScenarioData
    {
        public string HeistID { get; }
        public string HeistName { get; }
        public Type ScenarioType { get; }

        public HeistScenarioData(string heistID, string heistName, Type scenarioType)
        {
            HeistID = heistID;
            HeistName = heistName;
            ScenarioType = scenarioType;
        }
    }

    public class LobbyScenarioData
    {
        public List<TownScenarioData> Towns { get; private set; } = new List<TownScenarioData>();

        private static Assembly[] _Assemblies;

        public static void StoreAssemblies(Assembly[] assemblies)
        {
            // Only the first call is accepted; any later call throws, even one that passes the
            // same array.
            if (_Assemblies != null)
            {
                throw new Exception("Assemblies have already been stored, you cannot store anymore");
            }
            _Assemblies = assemblies;
        }

        /// <summary>
        /// StoreAssemblies must be called first; with no stored array, the foreach over null throws
        /// NullReferenceException.
        /// </summary>
        public static LobbyScenarioData GetData()
        {
            LobbyScenarioData data = new LobbyScenarioData();

            // Keys compare by town ID, so the first TownScenarioData seen for an ID stays the key,
            // and its Name is the one kept.
            var towns = new Dictionary<TownScenarioData, List<HeistScenarioData>>();
            foreach (var assembly in _Assemblies)
            {
                foreach (var town in GetTownInformation(assembly))
                {
                    var heistsInTown = new List<HeistScenarioData>();
                    if (!towns.ContainsKey(town))
                    {
                        towns.Add(town, new List<HeistScenarioData>());
                    }
                    else
                    {
                        heistsInTown = towns[town];
                    }

                    foreach (var possibleHeist in town.Heists)
                    {
                        // The check runs against the list collected from earlier assemblies. For a
                        // town first seen in this assembly, heistsInTown is a fresh empty list, so
                        // all of that town's heists are added.
                        if (!heistsInTown.Any((s) => s.HeistID == possibleHeist.HeistID))
                        {
                            towns[town].Add(possibleHeist);
                        }
                    }
                }
            }

            var townsList = new List<TownScenarioData>();
            foreach (var keyValuePair in towns)
            {
                var minTown = keyValuePair.Key;
                townsList.Add(new TownScenarioData(minTown.ID, minTown.Name) { Heists = keyValuePair.Value  });
            }

            //Order Lists
            townsList = townsList.OrderBy(s => int.Parse(s.ID.Replace("T", ""))).ToList();
            // Towns were sorted above by their ID with "T" removed, as numbers, so T10 (10) comes
            // after T2 (2). This loop sorts each town's heists the same way with "HF" removed, so
            // HF3 precedes HF12. Any other non-digit text in an ID makes int.Parse throw
            // FormatException.
            for (var i = 0; i < townsList.ToList().Count; i++)
            {
                var town = townsList.ToList()[i];
                townsList[i].Heists = town.Heists.OrderBy(s => int.Parse(s.HeistID.Replace("HF", ""))).ToList();
            }

            data.Towns = townsList;
            return data;
        }

        private static TownScenarioData[] GetTownInformation(Assembly assembly)
        {
            var towns = new List<TownScenarioData>();

            foreach (var info in assembly.DefinedTypes)
            {
                var scenAll = info.GetCustomAttribute<ScenarioAttribute>();
                if (scenAll != null)
                {
                    var townId = scenAll.TownID;
                    var townName = scenAll.TownName;
                    var heitstId = scenAll.HeistID;
                    var heistName = scenAll.HeistName;
                    // Types that lack a town ID or a heist ID are skipped; a missing name falls
                    // back to its ID.
                    if (townId != null && heitstId != null)
                    {
                        townName = townName ?? townId;
                        heistName = heistName ?? heitstId;
                        var h = new HeistScenarioData(heitstId, heistName, info.AsType());
                        // Groups the heists of this one assembly by town ID and creates the town
                        // the first time its ID appears.
                        var t = towns.FirstOrDefault((s) => s.ID == townId);
                        if (t != null)
                        {
                            t.Heists.Add(h);
                        }
                        else
                        {
                            t = new TownScenarioData(townId, townName);
                            t.Heists.Add(h);
                            towns.Add(t);
                        }
                    }
                }
            }
            return towns.ToArray();
        }
    }

    public class TownScenarioData
    {
        public string Name { get; }
        public string ID { get; }

        public List<HeistScenarioData> Heists { get; set; } = new List<HeistScenarioData>();

        public TownScenarioData(string id, string name)
        {
            Name = name;
            ID = id;
        }

        public override bool Equals(object obj)
        {
            var town = obj as TownScenarioData;
            return town != null && town.ID.Equals(ID);
        }

        protected bool Equals(TownScenarioData other)
        {
            return string.Equals(ID, other.ID);
        }

        /// <summary>
        /// Hashing by ID matches Equals, which lets the Dictionary in GetData merge towns; a null
        /// ID hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return ID?.GetHashCode() ?? 0;
        }
    }
}
