/*
 * Presents a successful purchase. It shows the success text and waits three seconds for a wheel
 * item or one second for anything else, then applies the new credit returned by the server before
 * moving to GSPurchaseDismiss. Coins bought while a slot is running update the credit meter at
 * once. Otherwise, coins and keys play an award animation on the popup. As the animation's
 * listener, this state updates the credit or key counter when the first transfer finishes and
 * moves on when the animation completes.
 */
using Core.Data.Server.Enums;
using Core.Data.Server.Store;
using Core.Interfaces;
using Core.Interfaces.Slots;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Objects;
using Core.Interfaces.Store.Scenes;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using System;

namespace CALLANIX.Modules.Store.States.Purchase
{
    public sealed class GSPurchaseSuccess : BaseState, IAwardVisualListener
    {
        private const string PURCHASE_GROUP = "PurchaseCallback";

        private readonly IMediator _Mediator;
        private IPurchasePopup _Popup;
        private StoreElementData _StoreData;

        public GSPurchaseSuccess(IMediator mediator) : base(nameof(GSPurchaseSuccess))
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Popup = _Mediator.GetService<IPurchaseInstance>().Popup;
            _StoreData = _Mediator.GetService<IPurchaseInstance>().StoreData;

            _Popup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseSuccess"));


            int duration = _StoreData.ElementType == StoreElementType.WHEEL ? 3 : 1;
            new TimedCallback(TimeSpan.FromSeconds(duration), OnCallbackComplete, PURCHASE_GROUP);
        }

        private void OnCallbackComplete()
        {
            var creditData = _Mediator.GetService<IPurchaseInstance>().NewCreditData;

            // No credit data from the consume step means there is no new total to show, so the
            // award step is skipped entirely.
            if (creditData == null)
            {
                ProgressState();
                return;
            }

            switch (_StoreData.ElementType)
            {
                case StoreElementType.COINS:
                    // With a slot running, the credit meter is set instantly with zero duration
                    // and no coin animation plays.
                    if (_Mediator.IsServiceAlive<ISlotInstance>())
                    {
                        _Mediator.GetService<IGameUI>().Get<ICreditComponent>().SetCredit(creditData.Coins, TimeSpan.Zero, false);
                        ProgressState();
                    }
                    else
                    {
                        _Popup.CoinAward.RegisterListener(this);
                        _Popup.CoinAward.StartAnimation();
                    }
                    break;

                case StoreElementType.KEYS:
                    _Popup.KeyAward.RegisterListener(this);
                    _Popup.KeyAward.StartAnimation();
                    break;

                case StoreElementType.WHEEL:
                    ProgressState();
                    break;
            }
        }

        /// <summary>
        /// Called part-way through the award animation. Passing the remaining time makes the
        /// counter roll up to the new total in step with the animation; for example, a 1.5 s
        /// remainder spreads the change over 1.5 s. Any type other than coins is treated as keys
        /// here.
        /// </summary>
        public void OnInitialTransferComplete(IAwardVisual visual, TimeSpan timeTilAnimationComplete)
        {
            var gameUI = _Mediator.GetService<IGameUI>();

            if (_StoreData.ElementType == StoreElementType.COINS)
                gameUI.Get<ICreditComponent>().SetCredit(_Mediator.GetService<IPurchaseInstance>().NewCreditData.Coins, timeTilAnimationComplete, false);
            else
                gameUI.Get<IKeysComponent>().SetKeys(_Mediator.GetService<IPurchaseInstance>().NewCreditData.Keys, timeTilAnimationComplete, false);
        }

        public void OnAnimationComplete(IAwardVisual visual)
        {
            ProgressState();
        }

        private void ProgressState()
        {
            EndState = true;
            SetNextGameState(new GSPurchaseDismiss(_Mediator));
        }

        protected override void OnExit()
        {
            base.OnExit();

            // Only the coin and key branches register a listener, so wheel purchases need no
            // deregistration. The timer group is cancelled in case the state exits before the
            // timer fires.
            switch (_StoreData.ElementType)
            {
                case StoreElementType.COINS:
                    _Popup.CoinAward.DeregisterListener(this);
                    break;

                case StoreElementType.KEYS:
                    _Popup.KeyAward.DeregisterListener(this);
                    break;
            }

            TimedCallbackManager.CancelGroup(PURCHASE_GROUP);
        }
    }
}
