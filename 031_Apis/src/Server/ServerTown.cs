/*
 * Caches town data fetched from the server: static details, progression, combined full data, the
 * list of all towns and per-town stake tables. Each entry is stamped with a server-adjusted time
 * and counts as stale once older than ExpiryTime. Each getter first consumes its dirty flag, which
 * forces a refetch, then queues the caller's callback, and only the first caller of a batch goes
 * on to serve it. That caller either answers from cache or issues a RemoteMethod call whose
 * response is stored, announced to listeners for static, progression and full data, and passed to
 * the whole queue. GetFullTownData combines the results of GetTownData and GetTownProgressionData,
 * while RequestTownTravel also fills the progression cache and sets CurrentTownID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Data.Server.Wrappers;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Town;
using Core.Interfaces.Core;
using Core.Common.Helper;
using QuateTro.Apis.Midavik.v1.Data;
using Server.Helper;
using TownData = Core.Data.Server.Wrappers.TownData;

namespace Server
{
    public class ServerTown : IServerTown
    {
        /// <summary>
        /// Key templates for _DirtyFlags, filled with a town ID (for example "Full_{0}" with town
        /// "7" gives "Full_7"); ALL_TOWN_DATA_DIRTY has no placeholder because it covers the single
        /// all-towns list.
        /// </summary>
        private const string FULL_DIRTY = "Full_{0}";
        private const string DATA_DIRTY = "Data_{0}";
        private const string ALL_TOWN_DATA_DIRTY = "All_Town_Data";
        private const string PROGRESSION_DIRTY = "Progression_{0}";
        private const string TOWN_STAKE_DATA = "Town_Stake_Data_{0}";

        /// <summary>
        /// Maximum age of a cached entry, compared by IsOutOfDate against the entry's stored
        /// timestamp.
        /// </summary>
        internal TimeSpan ExpiryTime { get; set; }
        /// <summary>
        /// Set from the progression returned by a travel response; RequestTownTravel uses it to
        /// skip the server call when travelling to the town already current.
        /// </summary>
        internal string CurrentTownID { get; set; }
        private readonly CoreServer _Server;
        
        private readonly Notifier<IServerTownListener> _Notifier = new Notifier<IServerTownListener>();

        /// <summary>
        /// Callback to be run when the server town finishes it's travel request
        /// </summary>
        private readonly Notifier<Action<TownTravelResponseData>> _TravelCallbacks = new Notifier<Action<TownTravelResponseData>>();
        /// <summary>
        /// Callback queues: a non-empty queue means a request is already in flight, so new callers
        /// join it instead of starting another.
        /// </summary>
        private readonly Notifier<Action<TownData>> _FullCallbacks = new Notifier<Action<TownData>>();
        private readonly Notifier<Action<TownStaticData>> _StaticCallbacks = new Notifier<Action<TownStaticData>>();
        private readonly Notifier<Action<List<TownStaticData>>> _AllStaticCallbacks = new Notifier<Action<List<TownStaticData>>>();
        private readonly Notifier<Action<TownProgressionData>> _ProgressionCallbacks = new Notifier<Action<TownProgressionData>>();
        /// <summary>
        /// Town the in-flight batch of the matching queue belongs to; a caller for a different town
        /// must not receive this batch's data.
        /// </summary>
        private string _FullCallbacksTownID;
        private string _StaticCallbacksTownID;
        private string _ProgressionCallbacksTownID;
        /// <summary>
        /// Stake callbacks are kept per town, so requests for different towns run independently; a
        /// town's notifier is created on its first request and kept afterwards.
        /// </summary>
        private readonly Dictionary<string, Notifier<Action<string, List<StakeData>>>> _TownStakeDataCallbacks = new Dictionary<string, Notifier<Action<string, List<StakeData>>>>();
        /// <summary>
        /// SetDirty(true) marks every key; each getter consumes only its own key, so each cache is
        /// forced to refresh once.
        /// </summary>
        private readonly DirtyFlags<string> _DirtyFlags = new DirtyFlags<string>();

        /// <summary>
        /// Each cache value pairs the data with its fetch time; an entry holding null and
        /// DateTime.MinValue is a placeholder that IsOutOfDate always reports as stale.
        /// </summary>
        internal readonly Dictionary<string, Tuple<TownStaticData, DateTime>> TownStaticDatas = new Dictionary<string, Tuple<TownStaticData, DateTime>>();
        internal readonly Dictionary<string, Tuple<TownProgressionData, DateTime>> TownProgressionDatas = new Dictionary<string, Tuple<TownProgressionData, DateTime>>();

        internal readonly Dictionary<string, Tuple<TownData, DateTime>> TownFullDatas = new Dictionary<string, Tuple<TownData, DateTime>>();
        internal readonly Dictionary<string, Tuple<List<StakeData>, DateTime>> _TownStakeDatas = new Dictionary<string, Tuple<List<StakeData>, DateTime>>(); 
        
        /// <summary>
        /// Null until the first all-towns response arrives, which the cache check relies on.
        /// </summary>
        internal Tuple<List<TownStaticData>, DateTime> AllTownData;

        public ServerTown(CoreServer server, TimeSpan expiryTime)
        {
            _Server = server;
            ExpiryTime = expiryTime;
        }

        public Action<Type> OnMarkServiceDirty { get; set; }

        #region Methods
        /// <summary>
        /// Passing false does nothing; flags are cleared only by being consumed in the getters.
        /// </summary>
        public void SetDirty(bool isDirty)
        {
            if (isDirty)
                _DirtyFlags.MarkAll();
        }

        public void RequestTownTravel(Action<TownTravelResponseData> onComplete, string townId)
        {
            lock (_TravelCallbacks)
            {
                // A travel request is already pending, so this callback waits for its response,
                // whatever town it asked for.
                if (_TravelCallbacks.Any())
                {
                    _TravelCallbacks.Add(onComplete);
                    return;
                }

                _TravelCallbacks.Add(onComplete);
            }

             //If our current town is the one we want to go to, and it hasn't time out, just return that
            if (!string.IsNullOrEmpty(CurrentTownID) && CurrentTownID == townId && !IsOutOfDate(TownProgressionDatas[townId].Item2))
            {
                lock (_TravelCallbacks) _TravelCallbacks.Invoke<Action<TownTravelResponseData>>(s =>
                {
                    s?.Invoke(new TownTravelResponseData(true, TownProgressionDatas[CurrentTownID].Item1));
                });
                lock (_TravelCallbacks) _TravelCallbacks.Clear();
                return;
            }

            // Server travel call; its response handler answers every queued travel callback and
            // then empties the queue.
            _Server.RemoteMethod(() => _Server.ServerService.Midavik.Users.Requesttowntravel(_Server.ClientGuid, townId), response =>
            {
                lock (_TravelCallbacks)
                {
                    _TravelCallbacks.Invoke<Action<TownTravelResponseData>>(action =>
                    {
                        // A null response is reported as a failed travel with no progression.
                        if (response == null)
                            action?.Invoke(new TownTravelResponseData(false, null));
                        else
                        {
                            // The server clock offset is updated first, so the timestamp stored
                            // just below is adjusted with the fresh offset.
                            ConversionMethods.UpdateDateTimeServerOffset(response.ServerTime.GetValueOrDefault(0));

                            var tp = response.UserTownProgression?.ToData();
                            if (tp != null)
                            {
                                TownProgressionDatas[tp.ID] = new Tuple<TownProgressionData, DateTime>(tp, ConversionMethods.AdjustedFromServer(DateTime.UtcNow));
                                CurrentTownID = tp.ID;
                            }

                            action?.Invoke(new TownTravelResponseData(response.Success.GetValueOrDefault(false), response.UserTownProgression?.ToData()));
                        }
                    });
                    _TravelCallbacks.Clear();
                }
            });
        }

        /// <summary>
        /// This loads data for a town that has both the town details and the town progression.
        /// *ONLY* use this if you register a dependency on all the town details and not just the town progression.
        /// </summary>
        public void GetFullTownData(string townID, Action<TownData> onComplete, bool forced)
        {
            // A pending dirty flag for this town turns the call into a forced refresh.
            if (_DirtyFlags.Consume(string.Format(FULL_DIRTY, townID)))
                forced = true;

            lock (_FullCallbacks)
            {
                if (_FullCallbacks.Any())
                {
                    // Callers for the same town share the batch; a caller for another town is
                    // wrapped in a lambda that ignores the delivered data and calls this method
                    // again for its own town when the batch is invoked.
                    if (_FullCallbacksTownID == townID)
                        _FullCallbacks.Add(onComplete);
                    else
                        _FullCallbacks.Add(new Action<TownData>(d => GetFullTownData(townID, onComplete, forced)));
                    return;
                }

                _FullCallbacksTownID = townID;
                _FullCallbacks.Add(onComplete);
            }

            //Store this outside the lambda because we might lose it
            var id = townID;

            //First lets see if we have the full stored
            if (TownFullDatas.TryGetValue(id, out var townData) && !IsOutOfDate(townData.Item2) && !forced)
            {
                // ReSharper disable once AccessToModifiedClosure
                lock (_FullCallbacks) _FullCallbacks.Invoke<Action<TownData>>(s => s?.Invoke(TownFullDatas[id].Item1));
                lock (_FullCallbacks) _FullCallbacks.Clear();
                return;
            }

            var townID1 = id;
            // Placeholder marks the combined entry stale while the two sub-requests are
            // outstanding.
            TownFullDatas[id] = new Tuple<TownData, DateTime>(null, DateTime.MinValue);
            // Passed as the callback of both sub-requests (Action<object> converts to either typed
            // Action by contravariance). It stores whichever part arrived, then builds TownData
            // only when both parts exist. Example: static data arrives first while progression is
            // still the null placeholder, so nothing happens; the progression arrival finds both
            // and completes.
            Action<object> onData = obj =>
            {
                var now = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
                if (obj is TownStaticData data)
                    TownStaticDatas[data.ID] = new Tuple<TownStaticData, DateTime>(data, now);
                else if (obj is TownProgressionData pdata)
                    TownProgressionDatas[pdata.ID] = new Tuple<TownProgressionData, DateTime>(pdata, now);

                // The null checks matter because GetTownProgressionData stores a placeholder with
                // a null value before fetching.
                if (TownStaticDatas.TryGetValue(townID1, out var trip) && trip.Item1 != null &&
                    TownProgressionDatas.TryGetValue(townID1, out var trup) && trup.Item1 != null)
                {
                    // The combined result is cached with the same timestamp, then handed to
                    // listeners and to the queued full-data callbacks.
                    var fullData = new TownData(townID1, TownStaticDatas[townID1].Item1, TownProgressionDatas[townID1].Item1);
                            
                    TownFullDatas[townID1] = new Tuple<TownData, DateTime>(fullData, now);

                    //Let whoever wants to know that we got data
                    _Notifier.Invoke<IServerTownFullListener>(s =>
                    {
                        var townData1 = new TownData(townID1, TownStaticDatas[townID1].Item1, TownProgressionDatas[townID1].Item1);
                        s.OnTownFullDataUpdated(townData1);
                    });

                    lock (_FullCallbacks) _FullCallbacks.InvokeAndClear<Action<TownData>>(s =>
                    {
                        s?.Invoke(new TownData(townID1, TownStaticDatas[townID1].Item1, TownProgressionDatas[townID1].Item1));
                    });
                }
            };
            // Both parts are requested, each possibly answered straight from cache, and onData
            // completes the full request once the second part is in.
            GetTownData(id, onData, forced);
            GetTownProgressionData(id, onData, forced);
        }

        public void GetTownData(string townID, Action<TownStaticData> onComplete, bool forced)
        {
            if (_DirtyFlags.Consume(string.Format(DATA_DIRTY, townID)))
                forced = true;

            lock (_StaticCallbacks)
            {
                if (_StaticCallbacks.Any())
                {
                    if (_StaticCallbacksTownID == townID)
                        _StaticCallbacks.Add(onComplete);
                    else
                        _StaticCallbacks.Add(new Action<TownStaticData>(d => GetTownData(townID, onComplete, forced)));
                    return;
                }

                _StaticCallbacksTownID = townID;
                _StaticCallbacks.Add(onComplete);
            }

            //First lets see if we have the data in memory
            if (TownStaticDatas.TryGetValue(townID, out var data) && !IsOutOfDate(data.Item2) && !forced)
            {
                lock (_StaticCallbacks) _StaticCallbacks.Invoke<Action<TownStaticData>>(s =>
                {
                    s?.Invoke(TownStaticDatas[townID].Item1);
                });
                lock (_StaticCallbacks) _StaticCallbacks.Clear();
                return;
            }

            // Always set to minvalue so if we end up doing 2 requests this data will get out of date quickly
            TownFullDatas[townID] = new Tuple<TownData, DateTime>(null, DateTime.MinValue);

            _Server.RemoteMethod(() => _Server.ServerService.Midavik.Users.Gettowndata(townID), townResponse =>
            {
                var now = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
                // The fetched record replaces the cache entry before listeners and queued
                // callbacks are invoked, so code they run reads the new data.
                TownStaticDatas[townID] = new Tuple<TownStaticData, DateTime>(townResponse.ToData(), now);

                //Let whoever wants to know that we got data
                _Notifier.Invoke<IServerTownDataListener>(s =>
                {
                    s.OnTownDataUpdated(townResponse.ToData());
                });

                lock (_StaticCallbacks) _StaticCallbacks.InvokeAndClear<Action<TownStaticData>>(s =>
                {
                    s?.Invoke(townResponse.ToData());
                });

            });
        }

        /// <summary>
        /// A single queue with no town ID, because every caller wants the same list.
        /// </summary>
        public void GetAllTownsData(Action<List<TownStaticData>> onComplete, bool forced)
        {
            if (_DirtyFlags.Consume(ALL_TOWN_DATA_DIRTY))
                forced = true;

            lock (_AllStaticCallbacks)
            {
                if (_AllStaticCallbacks.Any())
                {
                    _AllStaticCallbacks.Add(onComplete);
                    return;
                }

                _AllStaticCallbacks.Add(onComplete);
            }
            
            //First lets see if we have the data in memory
            if (AllTownData != null && !IsOutOfDate(AllTownData.Item2) && !forced)
            {
                lock (_AllStaticCallbacks) _AllStaticCallbacks.Invoke<Action<List<TownStaticData>>>(s =>
                {
                    s?.Invoke(AllTownData.Item1);
                });
                lock (_AllStaticCallbacks) _AllStaticCallbacks.Clear();
                return;
            }

            _Server.RemoteMethod(() => _Server.ServerService.Midavik.Users.AllTownData(), response =>
            {
                var now = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
                var data = response.ToData();
                // The list is stored before the queued callbacks run, and the callbacks read it
                // back through AllTownData.
                AllTownData = new Tuple<List<TownStaticData>, DateTime>(data, now);

                lock (_AllStaticCallbacks) _AllStaticCallbacks.Invoke<Action<List<TownStaticData>>>(s =>
                {
                    s?.Invoke(AllTownData.Item1);
                });
                lock (_AllStaticCallbacks) _AllStaticCallbacks.Clear();

            });
        }

        /// <summary>
        /// Same pattern per town: consume the dirty flag, join or start that town's queue, then
        /// answer from cache or from the server.
        /// </summary>
        public void GetTownStakeData(string townId, Action<string, List<StakeData>> onComplete, bool forced)
        {
            if (_DirtyFlags.Consume(string.Format(TOWN_STAKE_DATA, townId)))
                forced = true;
            
            lock (_TownStakeDataCallbacks)
            {
                if (_TownStakeDataCallbacks.ContainsKey(townId))
                {
                    // An existing but empty notifier means no stake request is in flight for this
                    // town, so this caller starts one.
                    if (_TownStakeDataCallbacks[townId].Any())
                    {
                        _TownStakeDataCallbacks[townId].Add(onComplete);
                        return;
                    }

                    _TownStakeDataCallbacks[townId].Add(onComplete);
                }
                else
                {
                    _TownStakeDataCallbacks.Add(townId, new Notifier<Action<string, List<StakeData>>>());
                    _TownStakeDataCallbacks[townId].Add(onComplete);
                }

            }

            //First lets see if we have the data in memory
            if (_TownStakeDatas.TryGetValue(townId, out var data) && !IsOutOfDate(data.Item2) && !forced)
            {
                lock (_TownStakeDataCallbacks) _TownStakeDataCallbacks[townId].Invoke<Action<string, List<StakeData>>>(s =>
                {
                    // Stake callbacks are invoked without a null check, unlike the other queues.
                    s(townId, _TownStakeDatas[townId].Item1);
                });
                lock (_TownStakeDataCallbacks) _TownStakeDataCallbacks[townId].Clear();
                return;
            }

            _Server.RemoteMethod(() => _Server.ServerService.Midavik.Games.GetTownStakesTable(_Server.ClientGuid, townId), response => 
            {
                // A null response answers every waiting caller with an empty list and caches
                // nothing, so the next call tries the server again.
                if (response == null)
                {
                    lock (_TownStakeDataCallbacks) _TownStakeDataCallbacks[townId].Invoke<Action<string, List<StakeData>>>(s => s.Invoke(townId, new List<StakeData>()));
                    lock (_TownStakeDataCallbacks) _TownStakeDataCallbacks[townId].Clear();
                    return;
                }

                // Each server stake entry is converted to StakeData; the list is cached under this
                // town with the current adjusted time.
                var datas = response.Stakes.Select(stakes => ServerConversion.ToData(stakes)).ToList();

                if (_TownStakeDatas.ContainsKey(townId))
                    _TownStakeDatas[townId] = new Tuple<List<StakeData>, DateTime>(datas, ConversionMethods.AdjustedFromServer(DateTime.UtcNow));
                else
                    _TownStakeDatas.Add(townId, new Tuple<List<StakeData>, DateTime>(datas, ConversionMethods.AdjustedFromServer(DateTime.UtcNow)));

                lock (_TownStakeDataCallbacks) _TownStakeDataCallbacks[townId].Invoke<Action<string, List<StakeData>>>(s =>
                {
                    s.Invoke(townId, _TownStakeDatas[townId].Item1);
                });
                lock (_TownStakeDataCallbacks) _TownStakeDataCallbacks[townId].Clear();
            });
        }

        /// <summary>
        /// Same batching as GetTownData but for the user's progression in the town, fetched with
        /// the client's ID.
        /// </summary>
        public void GetTownProgressionData(string townID, Action<TownProgressionData> onComplete, bool forced)
        {
            if (_DirtyFlags.Consume(string.Format(PROGRESSION_DIRTY, townID)))
                forced = true;
            
            lock (_ProgressionCallbacks)
            {
                if (_ProgressionCallbacks.Any())
                {
                    if (_ProgressionCallbacksTownID == townID)
                        _ProgressionCallbacks.Add(onComplete);
                    else
                        _ProgressionCallbacks.Add(new Action<TownProgressionData>(d => GetTownProgressionData(townID, onComplete, forced)));
                    return;
                }

                _ProgressionCallbacksTownID = townID;
                _ProgressionCallbacks.Add(onComplete);
            }
            
            //First lets see if we have the full stored
            if (TownProgressionDatas.TryGetValue(townID, out var data) && !IsOutOfDate(data.Item2) && !forced)
            {
                lock (_ProgressionCallbacks) _ProgressionCallbacks.Invoke<Action<TownProgressionData>>(s =>
                {
                    s?.Invoke(TownProgressionDatas[townID].Item1);
                });
                lock (_ProgressionCallbacks) _ProgressionCallbacks.Clear();
                return;
            }

            // Always set a minimum datetime so if we end up doing 2 requests this data will get out of date quickly
            TownProgressionDatas[townID] = new Tuple<TownProgressionData, DateTime>(null, DateTime.MinValue);

            _Server.RemoteMethod(() => _Server.ServerService.Midavik.Users.Gettownprogressiondata(_Server.ClientGuid, townID), townProgression =>
            {
                var now = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
                // Cached before notifying, so listeners and queued callbacks, including a
                // full-data onData, find the new progression in TownProgressionDatas.
                TownProgressionDatas[townID] = new Tuple<TownProgressionData, DateTime>(townProgression.ToData(), now);

                //Let whoever wants to know that we got data
                _Notifier.Invoke<IServerTownProgressListener>(s =>
                {
                    s.OnTownProgressUpdated(townProgression.ToData());
                });

                lock (_ProgressionCallbacks) _ProgressionCallbacks.InvokeAndClear<Action<TownProgressionData>>(s =>
                {
                    s?.Invoke(townProgression.ToData());
                });
            });
        }
        #endregion

        #region Registration
        /// <summary>
        /// Registered listeners are notified through _Notifier when static, progression or full
        /// town data arrives from the server.
        /// </summary>
        public void RegisterListener(IServerTownListener listener)
        {
            _Notifier.Register(listener);
        }

        public void DeregisterListener(IServerTownListener listener)
        {
            _Notifier.Deregister(listener);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Compares the server-adjusted current time with the stored stamp. Example: with
        /// ExpiryTime of 5 minutes, an entry stamped 10:00 is stale at 10:06; a DateTime.MinValue
        /// placeholder is always stale.
        /// </summary>
        private bool IsOutOfDate(DateTime lastUpdated)
        {
            return (ConversionMethods.AdjustedFromServer(DateTime.UtcNow) - lastUpdated) > ExpiryTime;
        }

        #endregion
    }
}
