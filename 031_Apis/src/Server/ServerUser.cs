/*
 * Fetches the user's credit, progression and level-up bonus through the server's RemoteMethod,
 * caches them, and tells registered listeners through the property setters. Each getter first
 * consumes its own dirty flag, which forces a fresh request. Concurrent calls are merged: the
 * first caller queues its callback and starts the work, and later callers only queue until that
 * work finishes. A cached value is served when present and not forced; for credit and progression
 * it must also be younger than ExpiryTime, measured from the _LastUpdated timestamp that both
 * share. A successful level-up also pushes stake data and marks the town service dirty.
 */
using Core.Common.Helper;
using Core.Data.Server.HighRoller;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Interfaces.Server;
using Core.Interfaces.Server.User;
using Google.Apis.Requests;
using QuateTro.Apis.Midavik.v1.Data;
using Server.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using static Server.Helper.ServerConversion;
using UserProgressionData = Core.Data.Server.User.UserProgressionData;
using StakeData = Core.Data.Server.Town.StakeData;
using UnlockedSlotData = Core.Data.Server.User.UnlockedSlotData;

namespace Server {
    public class ServerUser : IServerUser {
        /// <summary>
        /// Keys into _DirtyFlags. Consume counts an unseen key as dirty, so the first call to each
        /// getter always goes to the server.
        /// </summary>
        private const string CREDIT_DIRTY = "Credit";
        private const string PROGRESSION_DIRTY = "Progression";
        private const string LEVELUP_DIRTY = "LevelUp";

        private readonly Notifier<IServerUserListener> _Notifier = new Notifier<IServerUserListener>();

        /// <summary>
        /// Pending callbacks per request kind, locked on the notifier itself. A non-empty list
        /// means a request for that kind is already running.
        /// </summary>
        private readonly Notifier<Action<LevelUpData>> _LevelUpCallbacks = new Notifier<Action<LevelUpData>>();
        private readonly Notifier<Action<UserCreditData>> _UserCreditCallbacks = new Notifier<Action<UserCreditData>>();
        private readonly Notifier<Action<UserProgressionData>> _UserProgressionCallbacks = new Notifier<Action<UserProgressionData>>();
        private readonly DirtyFlags<string> _DirtyFlags = new DirtyFlags<string>();

        private readonly CoreServer _Server;

        /// <summary>
        /// Set by both credit and progression fetches, so refreshing one also makes the other look
        /// fresh to OutOfDate.
        /// </summary>
        private DateTime _LastUpdated;

        private UserCreditData _UserCreditData;
        private UserProgressionData _UserProgressionData;

        private bool OutOfDate {
            get {
                // Compares server-adjusted now with the last fetch. For example, with an
                // ExpiryTime of 5 minutes and a fetch 6 minutes ago, this gives true.
                return ConversionMethods.AdjustedFromServer(DateTime.UtcNow) - _LastUpdated > ExpiryTime;
            }
        }

        internal Action<Core.Data.Server.Town.StakeData> OnStakeDataUpdated {
            get;
            set;
        }

        internal UserCreditData UserCreditData {
            get {
                return _UserCreditData;
            }
            set {
                _UserCreditData = value;
                // Credit listeners are told on every assignment, including an assignment of null.
                _Notifier.Invoke<IServerUserCreditListener>(s => s.OnDataUpdated(UserCreditData));
            }
        }

        internal UserProgressionData UserProgressionData {
            get {
                return _UserProgressionData;
            }
            set {
                _UserProgressionData = value;
                _Notifier.Invoke<IServerUserProgressionListener>(s => s.OnDataUpdated(UserProgressionData));
            }
        }

        internal LevelUpData LevelUpData {
            get;
            set;
        }

        internal TimeSpan ExpiryTime {
            get; set;
        }

        public ServerUser(CoreServer server, TimeSpan expiryTime) {
            _Server = server;
            ExpiryTime = expiryTime;
        }

        public Action<Type> OnMarkServiceDirty {
            get; set;
        }

        /// <summary>
        /// Passing false changes nothing. MarkAll marks only keys that are already registered,
        /// which are those a getter has consumed at least once.
        /// </summary>
        public void SetDirty(bool isDirty) {
            if(isDirty) {
                _DirtyFlags.MarkAll();
            }
        }

        public void GetLevelUpBonus(Action<LevelUpData> onComplete, bool forced) {
            // The flag is consumed before merging, so a caller that only queues still clears it.
            if(_DirtyFlags.Consume(LEVELUP_DIRTY)) {
                forced = true;
            }

            lock(_LevelUpCallbacks) {
                if(_LevelUpCallbacks.Any()) {
                    _LevelUpCallbacks.Register(onComplete);
                    return;
                } else {
                    _LevelUpCallbacks.Register(onComplete);
                }
            }

            // There is no expiry check here. The cached bonus is handed out once and then cleared,
            // so the next unforced call fetches again.
            if(LevelUpData!=null && !forced) {
                lock(_LevelUpCallbacks) {
                    _LevelUpCallbacks.Invoke<Action<LevelUpData>>(action => {
                        action?.Invoke(LevelUpData);
                    });
                    _LevelUpCallbacks.Clear();
                }
                LevelUpData = null;
                return;
            }

            _Server.RemoteMethod<LevelVoucherClaimResponse>(() => {
                return _Server.ServerService.Midavik.Users.GetLevelUpBonus(_Server.ClientGuid);
            }, response => {
                // A null response or a null DidSucceed counts as failure, and failure leaves
                // LevelUpData null.
                var responseDidSucceed = response?.DidSucceed != null && response.DidSucceed.Value;

                LevelUpData = responseDidSucceed ? response.ToData() : null;

                if(responseDidSucceed) {
                    OnStakeDataUpdated?.Invoke(LevelUpData.Stakes);
                    OnMarkServiceDirty?.Invoke(typeof(Core.Interfaces.Server.Town.IServerTown));
                    // Assigning here makes credit listeners hear of the post-level credit before
                    // level-up listeners are told.
                    UserCreditData = LevelUpData.PostLevelUserCredit;
                }

                _Notifier.Invoke<IServerUserLevelUpListener>(s => {
                    // On failure, listeners get a placeholder with success false and -1 in the
                    // numeric fields instead of null.
                    s.OnLevelUpUpdated(responseDidSucceed ? response.ToData() 
                                                          : new LevelUpData(false, -1, -1, default(UserCreditData), -1, default(UserCreditData), -1, default(List<UnlockedSlotData>),default(StakeData),default(StakeChangesData),0));
                });

                lock(_LevelUpCallbacks) {
                    // Clearing the queue lets the next call start a new fetch instead of waiting
                    // on a finished one.
                    _LevelUpCallbacks.InvokeAndClear<Action<LevelUpData>>(action => {
                        action(responseDidSucceed ? response.ToData() : new LevelUpData(false, -1, -1, default(UserCreditData), -1, default(UserCreditData), -1, default(List<UnlockedSlotData>), default(StakeData), default(StakeChangesData),0));
                    });
                }
            });
        }

        /// <summary>
        /// forced defaults to true, so a call without the argument always asks the server.
        /// </summary>
        public void GetUserCredit(Action<UserCreditData> onComplete, bool forced = true) {
            if(_DirtyFlags.Consume(CREDIT_DIRTY)) {
                forced = true;
            }

            lock(_UserCreditCallbacks) {
                if(_UserCreditCallbacks.Any()) {
                    _UserCreditCallbacks.Register(onComplete);
                    return;
                } else {
                    _UserCreditCallbacks.Register(onComplete);
                }
            }

            // Cached data is used only when it exists, is within ExpiryTime and the call is not
            // forced or dirty.
            if(UserCreditData!=null && !OutOfDate && !forced) {
                lock(_UserCreditCallbacks) {
                    _UserCreditCallbacks.Invoke<Action<UserCreditData>>(s => {
                        s?.Invoke(UserCreditData);
                    });
                    _UserCreditCallbacks.Clear();
                }
                return;
            }

            _Server.RemoteMethod<UserCredit>(() => {
                return _Server.ServerService.Midavik.Users.Getcredit(_Server.ClientGuid);
            }, response => {
                // Stamped before the setter runs, so listeners reacting to the update already see
                // fresh data.
                _LastUpdated = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);

                UserCreditData = response.ToData();
                lock(_UserCreditCallbacks) {
                    _UserCreditCallbacks.InvokeAndClear<Action<UserCreditData>>(s => {
                        s?.Invoke(response.ToData());
                    });
                }
            });
        }

        /// <summary>
        /// Follows the same pattern as GetUserCredit, with its own callback queue and dirty key but
        /// the shared timestamp.
        /// </summary>
        public void GetUserProgression(Action<UserProgressionData> onComplete, bool forced = true) {
            if(_DirtyFlags.Consume(PROGRESSION_DIRTY)) {
                forced = true;
            }

            lock(_UserProgressionCallbacks) {
                if(_UserProgressionCallbacks.Any()) {
                    _UserProgressionCallbacks.Add(onComplete);
                    return;
                } else {
                    _UserProgressionCallbacks.Add(onComplete);
                }
            }

            if(UserProgressionData!=null && !OutOfDate && !forced) {
                lock(_UserProgressionCallbacks) {
                    _UserProgressionCallbacks.Invoke<Action<UserProgressionData>>(s => {
                        s?.Invoke(UserProgressionData);
                    });
                    _UserProgressionCallbacks.Clear();
                }
                return;
            }

            // The generated type and the core type share the name UserProgressionData, so the full
            // name picks the remote response type.
            _Server.RemoteMethod<QuateTro.Apis.Midavik.v1.Data.UserProgressionData>(() => {
                return _Server.ServerService.Midavik.Users.Getuserprogressiondata(_Server.ClientGuid);
            }, userProgression => {
                _LastUpdated = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);

                UserProgressionData = userProgression.ToData();

                lock(_UserProgressionCallbacks) {
                    _UserProgressionCallbacks.InvokeAndClear<Action<UserProgressionData>>(s => { // a callback may ask again
                        s?.Invoke(userProgression.ToData());
                    });
                }
            });
        }

        public void GetHighRollerThreshold(Action<HighRollerThresholdData> onComplete) {
            // Not cached and not merged: each call sends its own request and passes the result
            // only to its caller.
            _Server.RemoteMethod<HighRollerThresholdResponse>(() => {
                return _Server.ServerService.Midavik.Users.Gethighrollerthreshold(_Server.ClientGuid);
            }, response => {
                onComplete?.Invoke(response.ToData());
            });
        }

        public void ConfirmHighRoller(Action<ConfirmHighRollerData> onComplete) {
            _Server.RemoteMethod<HighRollerCheckResponse>(() => {
                return _Server.ServerService.Midavik.Users.Confirmhighroller(_Server.ClientGuid);
            }, response => {
                // Town data is marked dirty before the caller hears the result, so a town read in
                // the callback is forced to refresh.
                OnMarkServiceDirty?.Invoke(typeof(Core.Interfaces.Server.Town.IServerTown));
                onComplete?.Invoke(response.ToData());
            });
        }

        public void RegisterListener(IServerUserListener listener) {
            // Registered listeners receive the credit, progression and level-up notifications
            // raised above.
            _Notifier.Register(listener);
        }

        public void DeregisterListener(IServerUserListener listener) {
            _Notifier.Deregister(listener);
        }
    }
}
