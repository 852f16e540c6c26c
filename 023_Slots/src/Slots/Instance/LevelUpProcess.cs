/*
 * Runs a slot's level-up sequence once remaining XP or prestige XP reaches zero. It stops
 * autoplay, requests the level-up bonus from the server and refreshes the slot's credit display.
 * The bonus reply then requests stakes and user progression. Each callback stores its result and
 * calls CheckAllDataReceived, which builds the popup only after all four results are in. Collect
 * applies the new credit, keys and stake. Dismissal commits the fetched data to the slot instance,
 * and Stop disposes the popup and fires OnComplete.
 */
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Server;
using Core.Interfaces.Slots;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core;
using System;

namespace Slots.Instance
{
    public class LevelUpProcess : IDisposable, ILevelUpPopupListener, IPopupDismissedListener
    {
        /// <summary>
        /// Invoked by Stop with this process and then cleared, so a repeated Stop does not notify
        /// again.
        /// </summary>
        public Action<LevelUpProcess> OnComplete { get; set; }

        private ILevelUpPopup _LevelUpPopup;

        private StakeData _StakeData;
        private UserProgressionData _UserProgressionData;
        private LevelUpData _LevelUpData;
        /// <summary>
        /// Set by the credit-refresh callback, so the popup also waits for the slot's credit
        /// display to finish updating.
        /// </summary>
        private bool _VisualSlotUpdateCalled;

        #region Injections

        protected IMediator Mediator => _SlotInstance.Mediator;
        private readonly SlotInstance _SlotInstance;

        #endregion Injections

        public LevelUpProcess(SlotInstance instance)
        {
            _SlotInstance = instance;
        }

        public void Start()
        {
            // Either counter at or below zero counts as a level-up; otherwise the process ends at
            // once, and Stop still reports completion.
            if (_SlotInstance.ProgressionData.XpRemaining <= 0 || _SlotInstance.ProgressionData.PrestigeXPRemaining <= 0)
            {
                //STOP Auto-Spins and call the first visual display update
                Mediator.GetService<ISlotMessenger>().StopAutoplays();
                IServer server = Mediator.GetService<IServer>();
                server.User.GetLevelUpBonus(OnLevelUpReceived, true);
                Mediator.GetService<ISlotMessenger>().UpdateSlotCredit(false, OnSlotVisualCreditUpdated);
            }
            else
            {
                Stop();
            }
        }

        public void Stop()
        {
            Dispose();

            OnComplete?.Invoke(this);
            OnComplete = null;
        }

        private void CheckAllDataReceived()
        {
            // Each guard returns until its piece has arrived, so the gate does not depend on
            // callback order. The popup check keeps later callbacks from building a second popup.
            if (!_VisualSlotUpdateCalled)
                return;

            if (_LevelUpData?.Success != true)
                return;

            if (_StakeData == null || _UserProgressionData == null)
                return;

            if (_LevelUpPopup != null) //Already called.
                return;

            IGameUI gameUI = Mediator.GetService<IGameUI>();
            IXpComponent xp = gameUI.Get<IXpComponent>();

            xp.ResetBar(_UserProgressionData);
            xp.SetDisplayLevel(_UserProgressionData);

            IKeysComponent keys = gameUI.Get<IKeysComponent>();
            // Keys received are added to the shown count, e.g. 3 visible plus 2 received shows 5.
            keys.SetKeys(keys.VisualKeys + _LevelUpData.KeysReceived);

            //Create the popup!
            _LevelUpPopup = Mediator.Create<ILevelUpPopup>();
            _LevelUpPopup.Visible = true;
            _LevelUpPopup.RegisterListener(this);
            
            _LevelUpPopup.SetData(_LevelUpData);
            _LevelUpPopup.Display();
        }

        private void OnSlotVisualCreditUpdated()
        {
            _VisualSlotUpdateCalled = true;
            CheckAllDataReceived();
        }

        private void OnLevelUpReceived(LevelUpData data)
        {
            // These requests go out before Success is checked. If the bonus failed, their later
            // callbacks still reach CheckAllDataReceived, which returns at the Success guard.
            Mediator.GetService<IServer>().Slot.GetSlotStakes(OnStakeReceived, _SlotInstance.Id, false);
            Mediator.GetService<IServer>().User.GetUserProgression(OnProgressReceived);

            _LevelUpData = data;
            if (!_LevelUpData.Success)
            {
                Stop();
                return;
            }

            CheckAllDataReceived();
        }

        private void OnStakeReceived(StakeData obj)
        {
            _StakeData = obj;
            CheckAllDataReceived();
        }

        private void OnProgressReceived(UserProgressionData obj)
        {
            _UserProgressionData = obj;
            CheckAllDataReceived();
        }

        #region Popup Management

        public void OnPopupDismissed(IPopup popup)
        {
            // Reached however the popup closes, so the fetched stake, progression and post-level
            // credit are committed to the slot instance before completion.
            _SlotInstance.StakeData = _StakeData;
            _SlotInstance.ProgressionData = _UserProgressionData;
            _SlotInstance.CreditData = _LevelUpData.PostLevelUserCredit;
            Stop();
        }

        public void OnShare()
        {
            // Share only dismisses, so the credit, keys and stake displays are not updated as in
            // OnCollect.
            _LevelUpPopup.Dismiss();
        }

        public void OnCollect()
        {
            //Set the Credit and Keys display to show the received values.
            IGameUI gameUI = Mediator.GetService<IGameUI>();
            gameUI.Get<ICreditComponent>().SetCredit(_LevelUpData.PostLevelUserCredit.Coins, TimeSpan.Zero, false);
            gameUI.Get<IKeysComponent>().SetKeys(_LevelUpData.PostLevelUserCredit.Keys, TimeSpan.Zero, false);

            //Should we adjust this slots stakes accordingly.
            ISlotMessenger slotMessenger = Mediator.GetService<ISlotMessenger>();
            slotMessenger.SetStakeLimits(_StakeData.MinBet, _StakeData.MaxBet);

            //Make sure the stake is at least min.
            Int64 newStake = Math.Max(_SlotInstance.StakeData.CurrentBet, _StakeData.MinBet);
            _StakeData.CurrentBet = newStake;

            //Update the slot stake now since we are live.
            slotMessenger.SetStake(newStake);
            _LevelUpPopup.Dismiss();
        }

        #endregion Popup Management

        public void Dispose()
        {
            // Null-conditional calls cover a process that stopped before any popup was created.
            _LevelUpPopup?.DeregisterListener(this);
            _LevelUpPopup?.Dispose();
        }
    }
}
