/*
 * Handles pending in-app purchases before the store opens. On entry it listens to the verifier and
 * the consumer, then asks the purchase manager for owned purchases. Each purchase is verified and
 * then consumed, always taking the head of the list, and the consumed one is removed before the
 * next starts. When none remain, it pushes the last credit data to the coin and key displays and
 * moves to data retrieval. A failed fetch or verification shows a message and dismisses the store
 * after three seconds.
 */
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Server;
using Core.Interfaces.Store.Controllers;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.Platform.IAP;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System;
using System.Collections.Generic;


namespace CALLANIX.Modules.Store.States.Store {
    public sealed class GSStoreCheckingPurchases : BaseState, IPurchaseConsumeListener, IPurchaseVerificationListener {

        //Fields
        private readonly IMediator _Mediator;
        private IPurchaseVerifier _PurchaseVerifier;
        private IPurchaseConsumer _PurchaseConsumer;
        private IStoreInstance _StoreInstance;
        private List<PurchaseData> _PurchaseData;

        //Contructors
        public GSStoreCheckingPurchases(IMediator mediator) : base(nameof(GSStoreCheckingPurchases)) {
            _Mediator = mediator;
        }

        protected override void OnEnter() {
            base.OnEnter();
            _StoreInstance = _Mediator.GetService<IStoreInstance>();

            _PurchaseConsumer = _Mediator.GetService<IPurchaseConsumer>();
            _PurchaseVerifier = _Mediator.GetService<IPurchaseVerifier>();
            // Registered here and removed in OnExit, so verifier and consumer callbacks reach this
            // state only while it runs.
            _PurchaseConsumer.RegisterListener(this);
            _PurchaseVerifier.RegisterListener(this);

            _StoreInstance.StorePopup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseCheck"));
            PurchaseManager.Instance.GetPurchases(ProductType.IN_APP_PURCHASE, OnPurchaseReceived);
        }

        private void OnPurchaseReceived(GetPurchasesResult result) {
            if (result.Success) {
                _PurchaseData = result.Purchases;
                // An empty list skips straight to data retrieval. Example: with purchases A and B,
                // A is verified, consumed and removed, then B is verified.
                if (_PurchaseData.Count > 0) {
                    _StoreInstance.StorePopup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseConsuming"));
                    _PurchaseVerifier.Verify(_PurchaseData[0]);
                } else {
                    ProgressState();
                }
            } else {
                CheckingFailed();
            }
        }

        private void CheckingFailed() {
            _StoreInstance.StorePopup.LoadingVisual.SetText(LanguageManager.GetString("StoreConnectFailed"));
            // The failure text stays on screen for three seconds before the dismiss state is set
            // and this one ends.
            new TimedCallback(TimeSpan.FromSeconds(3), () => {
                this.SetNextGameState(new GSStoreDismiss(_Mediator));
                EndState = true;
            }, null, TimedCallback.CallbackLevel.Game); ;
        }

        //IPurchaseVerificationListener
        public void OnVerificationComplete(bool success, UserCreditData creditData, PurchaseData purchaseData) {
            // Consumption goes ahead whenever credit data came back; otherwise checking fails.
            if (creditData != null) {
                ConsumePurchase(purchaseData, creditData);
            } else {
                CheckingFailed();
            }
        }

        private void ConsumePurchase(PurchaseData purchaseData, UserCreditData creditData) {
            _Mediator.GetService<IPurchaseConsumer>().ConsumePurchase(purchaseData, creditData);
        }

        //IPurchaseConsumeListener
        public void OnConsumeComplete(PurchaseConsumeResult result, UserCreditData creditData) {
            // Removes the consumed purchase using the entry carried in the result, so the list
            // shrinks toward zero and the loop ends.
            _PurchaseData.Remove(result.PurchaseData);
            if (_PurchaseData.Count > 0) {
                _PurchaseVerifier.Verify(_PurchaseData[0]);
            } else {
                // Credit and keys are set with a zero duration from the last consume result. A
                // null leaves the displays unchanged.
                if (creditData != null) {
                    var gameUI = _Mediator.GetService<IGameUI>();
                    gameUI.Get<ICreditComponent>().SetCredit(creditData.Coins, TimeSpan.Zero, false);
                    gameUI.Get<IKeysComponent>().SetKeys(creditData.Keys, TimeSpan.Zero, false);
                }
                ProgressState();
            }
        }

        private void ProgressState() {
            EndState = true;

            this.SetNextGameState(new GSStoreDataRetrieval(_Mediator));
        }

        protected override void OnExit() {
            base.OnExit();

            _PurchaseConsumer.DeregisterListener(this);
            _PurchaseVerifier.DeregisterListener(this);
            _PurchaseConsumer = null;
            _PurchaseVerifier = null;
            _StoreInstance = null;
        }

    }

}
