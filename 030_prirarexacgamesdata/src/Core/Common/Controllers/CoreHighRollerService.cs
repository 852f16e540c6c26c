/*
 * Tracks whether the player is a high roller and which high-roller slots they can reach.
 * Initialise connects to the server's town, user and slot services and sends its data requests.
 * Each reply stores its data and calls CheckInitialisedProgress, which finishes start-up only when
 * progression, credit, default stakes, thresholds and at least one high-roller town have all
 * arrived. After that, changes to credit, thresholds or level compare coins and level against the
 * thresholds and ask the server to confirm any mismatch. The confirmed status is saved through
 * DataManager and sent to registered listeners.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Data.Server.HighRoller;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Data.Server.Wrappers;
using Core.Interfaces.Core;
using Core.Interfaces.HighRoller;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Slot;
using Core.Interfaces.Server.Town;
using Core.Interfaces.Server.User;
using Kraken.Core.GameLogic;
using OpenTK;

namespace Core.Common.Controllers
{
    public sealed class CoreHighRollerService : GameObject, IHighRollerService, INotifier<IHighRollerServiceListener>, IServerUserCreditListener, IServerUserListener, IServerFailureListener, IServerListener, IServerTownFullListener, IServerTownListener, IServerUserLevelUpListener
    {
        private const string HIGH_ROLLER_STATUS_ID = "HighRollerStatus";
        public bool IsHighRoller { get; private set; }

        /// <summary>
        /// -1 until threshold data arrives. The status comparison runs only after initialisation,
        /// which needs that data, so the fallback is never compared there.
        /// </summary>
        public long CreditThreshold => _HighRollerThresholdData?.CreditThreshold ?? -1;
        public long LevelThreshold => _HighRollerThresholdData?.LevelThreshold ?? -1;

        private readonly Notifier<IHighRollerServiceListener> _Notifier;

        private readonly Dictionary<string, long> _HighRollerDefaultBetMultipliers;
        /// <summary>
        /// Set when a confirmed status change is applied and cleared by HasUpdated, so a caller
        /// that polls sees each change once.
        /// </summary>
        private bool _UpdatedSinceLastQuery;

        private IServerUser _ServerUser;
        private IServerSlot _ServerSlot;
        private IServerTown _ServerTown;
        private StakeData _StakeData;
        private UserProgressionData _UserProgressData;
        private UserCreditData _CreditData;
        private HighRollerThresholdData _HighRollerThresholdData;

        private bool _Initialised;
        private System.Action _OnInitialisedCallback;

        public Dictionary<string, TownData> HighRollerTownData { get; }

        /// <summary>
        /// Stake data for each slot, keyed by slot ID and filled from high-roller town stake
        /// replies. It is not part of the initialisation gate, so it can still be empty just after
        /// start-up.
        /// </summary>
        private Dictionary<string, StakeData> _SlotStakeDatas;

        public CoreHighRollerService() : base(true, false)
        {
            _Notifier = new Notifier<IHighRollerServiceListener>();
            _HighRollerDefaultBetMultipliers = new Dictionary<string, long>();
            _SlotStakeDatas = new Dictionary<string, StakeData>();
            HighRollerTownData = new Dictionary<string, TownData>();
            
            // Load HighRollerStatus from DataManager
            var statusObj = DataManager.GetGameValue(HIGH_ROLLER_STATUS_ID);
            // A missing or non-bool stored value counts as not a high roller until the server
            // confirms otherwise.
            if (statusObj is bool isHigh) 
                IsHighRoller = isHigh;
            else
                IsHighRoller = false;
        }

        public void Initialise(IServer server, System.Action onComplete = null)
        {
            _ServerTown = server.Town;
            _ServerUser = server.User;
            _ServerSlot = server.Slot;
            
            // Registration happens before any request, so pushed town and credit updates are
            // received from the start.
            _ServerTown.RegisterListener(this);
            _ServerUser.RegisterListener(this);

            // Stored before the requests go out, so a reply that arrives at once can still find
            // and run it.
            _OnInitialisedCallback = onComplete;
            UpdateDefaultBet();
            _ServerTown.GetAllTownsData(OnAllTownDataReceived, true);

            _ServerUser.GetUserProgression(OnUserProgressionReceived);
            _ServerUser.GetHighRollerThreshold(OnThresholdDataReceived);
            _ServerUser.GetUserCredit((c) =>
            {
                _CreditData = c;
                CheckInitialisedProgress();
            }, true);
        }

        /// <summary>
        /// Every reply handler runs this gate. It returns while any required data is missing;
        /// otherwise it marks the service initialised, checks the status and runs the completion
        /// callback once.
        /// </summary>
        private void CheckInitialisedProgress()
        {
            if (_Initialised)
            {
                return;
            }

            if (_UserProgressData == null)
            {
                return;
            }

            if (_CreditData == null)
            {
                return;
            }

            if (_StakeData == null)
            {
                return;
            }

            if (_HighRollerThresholdData == null)
            {
                return;
            }

            if (HighRollerTownData.Count <= 0)
            {
                return;
            }

            _Initialised = true;
            
            CheckHighRollerStatus();
            
            _OnInitialisedCallback?.Invoke();
            _OnInitialisedCallback = null;
        }

        private void OnAllTownDataReceived(List<TownStaticData> data)
        {
            // Only towns flagged HighRoller are fetched in full. Their replies go to
            // OnTownFullDataUpdated, which fills HighRollerTownData.
            foreach (var highRollerTown in data.Where(townStaticData => townStaticData.HighRoller))
            {
                _ServerTown.GetFullTownData(highRollerTown.ID, OnTownFullDataUpdated, false);
            }

            if (!_Initialised)
            {
                CheckInitialisedProgress();
            }
        }

        private void GetSlotStakes(TownData town)
        {
            // Replies for any other town id are ignored. Stakes are matched to slots by position,
            // so stakes[i] is stored under town.SlotData[i].ID and replaces any earlier entry.
            _ServerTown.GetTownStakeData(town.ID, (id, stakes) =>
            {
                if (id != town.ID)
                {
                    return;
                }

                for (var i = 0; i < stakes.Count; i++)
                {
                    var s = stakes[i];
                    var slotId = town.SlotData[i].ID;

                    if (_SlotStakeDatas.ContainsKey(slotId))
                    {
                        _SlotStakeDatas[slotId] = s;
                    }
                    else
                    {
                        _SlotStakeDatas.Add(slotId, s);
                    }
                }
            }, false);
        }

        private void OnThresholdDataReceived(HighRollerThresholdData data)
        {
            _HighRollerThresholdData = data;
            if (!_Initialised)
            {
                CheckInitialisedProgress();
                return;
            }

            // Thresholds can change after start-up, so the status is checked again against the new
            // values.
            CheckHighRollerStatus();
        }

        private void OnUserProgressionReceived(UserProgressionData progressData)
        {
            if (progressData == null)
                return;

            _UserProgressData = progressData;
            
            if (!_Initialised)
            {
                CheckInitialisedProgress();
            }
        }

        /// <summary>
        /// Reply to ConfirmHighRoller. The server's answer sets the status, not the local
        /// comparison. An answer equal to the current status does nothing.
        /// </summary>
        private void OnHighRollerConfirmed(ConfirmHighRollerData data)
        {
            if (IsHighRoller == data.HighRoller)
            {
                return;
            }

            IsHighRoller = data.HighRoller;
            _UpdatedSinceLastQuery = true;
            
            // Persist value using DataManager
            DataManager.SetGameValue(HIGH_ROLLER_STATUS_ID, IsHighRoller);

            // While the high-roller town is still locked, the town list is fetched and processed
            // again before listeners are told of the change.
            if (!IsHighRollerTownUnlocked())
            {
                _ServerTown.GetAllTownsData(t =>
                {
                    OnAllTownDataReceived(t);
                    _Notifier.Invoke<IHighRollerServiceListener>(s => s.OnHighRollerStatusUpdated(IsHighRoller));
                }, false);
            }
            else
            {
                _Notifier.Invoke<IHighRollerServiceListener>(s => s.OnHighRollerStatusUpdated(IsHighRoller));
            }
        }

        /// <summary>
        /// Credit update pushed by the user service. Once initialised, each change runs the
        /// threshold comparison again.
        /// </summary>
        public void OnDataUpdated(UserCreditData credit)
        {
            _CreditData = credit;

            if (!_Initialised)
            {
                CheckInitialisedProgress();
                return;
            }

            CheckHighRollerStatus();
        }

        public bool HasUpdated()
        {
            var result = _UpdatedSinceLastQuery;
            _UpdatedSinceLastQuery = false;
            return result;
        }

        public bool IsHighRollerSlotUnlocked(string id)
        {
            if (!_Initialised)
            {
                return false;
            }

            if (!_SlotStakeDatas.TryGetValue(id, out var stakeData))
            {
                return false;
            }

            // Example: 2,000,000 coins against a MinBet of 500,000, with level 40 against a
            // LevelThreshold of 30 and the town unlocked, gives true. A slot with no stake data
            // gives false.
            return _CreditData.Coins >= stakeData.MinBet && _UserProgressData.Level >= LevelThreshold && IsHighRollerTownUnlocked();
        }

        /// <summary>
        /// Reads Unlocked from the first stored high-roller town. Returns false when no town is
        /// stored.
        /// </summary>
        public bool IsHighRollerTownUnlocked(string id = "") => HighRollerTownData.Count > 0 && HighRollerTownData.FirstOrDefault().Value.Unlocked;

        public string GetHighRollerTownId()
        {
            if (HighRollerTownData.Count <= 0)
            {
                return string.Empty;
            }

            return HighRollerTownData.FirstOrDefault().Value.ID;
        }

        /// <summary>
        /// Returns 0 both before initialisation and for slots with no stake data; otherwise returns
        /// the slot's MinBet.
        /// </summary>
        public long GetCreditRequiredToUnlockSlot(string id)
        {
            if (!_Initialised)
            {
                return 0;
            }

            if (!_SlotStakeDatas.TryGetValue(id, out var stakeData))
            {
                return 0;
            }

            return stakeData.MinBet;
        }

        /// <summary>
        /// Also called as a town listener, so pushed updates for towns that are not high-roller are
        /// ignored. Each slot's StakeEntryMultiplier and the town itself are added or replaced,
        /// then the town's stakes are requested.
        /// </summary>
        public void OnTownFullDataUpdated(TownData fullData)
        {
            if (!fullData.HighRoller)
            {
                return;
            }

            foreach (var s in fullData.SlotData)
            {
                if (!_HighRollerDefaultBetMultipliers.ContainsKey(s.ID))
                {
                    _HighRollerDefaultBetMultipliers.Add(s.ID, s.StakeEntryMultiplier);
                }
                else
                {
                    _HighRollerDefaultBetMultipliers[s.ID] = s.StakeEntryMultiplier;
                }

                if (!HighRollerTownData.ContainsKey(fullData.ID))
                {
                    HighRollerTownData.Add(fullData.ID, fullData);
                }
                else
                {
                    HighRollerTownData[fullData.ID] = fullData;
                }
            }

            GetSlotStakes(fullData);
            
            if (!_Initialised)
            {
                CheckInitialisedProgress();
            }
        }

        public void OnLevelUpUpdated(LevelUpData levelUpData)
        {
            // Updates the level locally, so later comparisons use the new level without asking the
            // server for progression again.
            _UserProgressData.Level = levelUpData.NewLevel;

            if (!IsHighRoller)
            {
                // Only a player who is not yet a high roller fetches thresholds again. The reply
                // handler then runs the status check with the new level.
                _ServerUser.GetHighRollerThreshold(OnThresholdDataReceived);
            }

            // When the level-up changed default stakes, both the per-slot high-roller stakes and
            // the user's default stakes are fetched again.
            if (levelUpData.StakeChangesData != null && levelUpData.StakeChangesData.StakesDefaultChanged)
            {
                foreach (var keyValuePair in HighRollerTownData)
                {
                    GetSlotStakes(keyValuePair.Value);
                }

                UpdateDefaultBet();
            }
        }

        private void UpdateDefaultBet()
        {
            _ServerSlot.GetUserDefaultStakes(stakes =>
            {
                _StakeData = stakes;
                if (!_Initialised)
                {
                    CheckInitialisedProgress();
                }
            }, false);
        }

        private void CheckHighRollerStatus()
        {
            if (!_Initialised)
            {
                CheckInitialisedProgress();
                return;
            }
            
            // Example: 5,000,000 coins against a threshold of 1,000,000 and level 30 against 25
            // give expected true. If IsHighRoller is still false, the server is asked to confirm,
            // and the status changes only in OnHighRollerConfirmed.
            var expected = _CreditData.Coins >= CreditThreshold && _UserProgressData.Level >= LevelThreshold;

            if (expected != IsHighRoller)
            {
                _ServerUser.ConfirmHighRoller(OnHighRollerConfirmed);
            }
        }

        public void RegisterListener(IHighRollerServiceListener listener)
        {
            _Notifier.Register(listener);
        }

        public void DeregisterListener(IHighRollerServiceListener listener)
        {
            _Notifier.Deregister(listener);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removes the listener registrations made in Initialise.
            _ServerUser.DeregisterListener(this);
            _ServerTown.DeregisterListener(this);
        }

        public void OnServerFailed(IServer server, int failCode, string payload)
        {

        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {

        }
    }
}
