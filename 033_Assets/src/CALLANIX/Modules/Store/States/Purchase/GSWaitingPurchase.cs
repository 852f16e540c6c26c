/*
 * Carries a purchase from the store request through to confirmed credit. OnEnter shows the loading
 * visual and asks PurchaseManager to buy the product. A successful result goes to the
 * IPurchaseVerifier, and a verification that returns credit goes to the IPurchaseConsumer. A
 * verified consume refreshes the user's credit, raises player events and moves to
 * GSPurchaseSuccess. A failed store result, missing credit from verification, or an unverified
 * purchase at consume time each lead to GSPurchaseFailed.
 */
using CALLANIX.Modules.Store.Data;
using Core.Data.GameEvents;
using Core.Data.Server.Enums;
using Core.Data.Server.User;
using Core.Interfaces;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Server;
using Core.Interfaces.Slots;
using Core.Interfaces.Slots.Messengers;
using Core.Interfaces.Store.Controllers;
using Core.Interfaces.Store.Instances;
using Core.Interfaces.Store.Listeners;
using Core.Interfaces.Store.Scenes;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Language;
using Kraken.Core.Platform.IAP;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace CALLANIX.Modules.Store.States.Purchase
{
    public sealed class GSWaitingPurchase : BaseState, IPurchaseConsumeListener, IPurchaseVerificationListener
    {
        private const string FIRST_PURCHASE = "FIRST_PURCHASE";

        private readonly IMediator _Mediator;

        private IPurchasePopup _Popup;
        /// <summary>
        /// Set by the verification callback and read only after consuming. A purchase that failed
        /// verification but still returned credit is therefore consumed first and then sent to the
        /// failed state.
        /// </summary>
        private bool _PurchaseVerified;
        private ProductData _ProductData;
        private PurchaseCompletionData _PurchaseCompletionData;

        public GSWaitingPurchase(IMediator mediator) : base(nameof(GSWaitingPurchase))
        {
            _Mediator = mediator;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            _Popup = _Mediator.GetService<IPurchaseInstance>().Popup;
            _Popup.LoadingVisual.Visible = true;

            _ProductData = _Mediator.GetService<IPurchaseInstance>().ProductData;
            PurchaseManager.Instance.PurchaseItem(OnPurchaseComplete, _ProductData, ProductType.IN_APP_PURCHASE);
        }

        private void OnPurchaseComplete(PurchaseResult result)
        {
            var instance = _Mediator.GetService<IPurchaseInstance>();
            // Stored on the shared instance before branching, so the result is recorded whether
            // the purchase succeeded or failed.
            instance.Success = result.Success;

            if (!result.Success)
            {
                EndState = true;
                SetNextGameState(new GSPurchaseFailed(_Mediator));
                return;
            }

            // A missing or non-int stored count makes the as-cast null, so null + 1 stays null and
            // ?? yields 1. A stored 4 becomes 5.
            DataManager.SetGameValue("PurchaseCount", (DataManager.GetGameValue("PurchaseCount") as int?) + 1 ?? 1);

            switch (instance.StoreData.ElementType)
            {
                case StoreElementType.COINS:
                    _Popup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseAddingCoins"));
                    break;

                case StoreElementType.KEYS:
                    _Popup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseAddingKeys"));
                    break;

                case StoreElementType.WHEEL:
                    _Popup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseAddingGeneric"));
                    break;

                default:
                    _Popup.LoadingVisual.SetText(LanguageManager.GetString("PurchaseAddingGeneric"));
                    break;
            }

            _Mediator.GetService<IPurchaseVerifier>().RegisterListener(this);
            _Mediator.GetService<IPurchaseVerifier>().Verify(result.PurchaseData);
        }

        public void OnVerificationComplete(bool success, UserCreditData creditData, PurchaseData purchaseData)
        {
            _PurchaseVerified = success;

            if (creditData != null)
            {
                // Captured here from the product and purchase data so that CreditConfirmed can
                // attach the price, currency and token to the player events.
                _PurchaseCompletionData = new PurchaseCompletionData
                {
                    ProductId = _ProductData.ProductId,
                    LocalisedPrice = _ProductData.LocalisedPrice,
                    CurrencyCode = _ProductData.CurrencyCode,
                    MicroPrice = _ProductData.MicroPrice,

                    PurchaseToken = purchaseData.PurchaseToken,
                };

                var consumer = _Mediator.GetService<IPurchaseConsumer>();
                consumer.RegisterListener(this);
                consumer.ConsumePurchase(purchaseData, creditData);
            }
            else
            {
                SetNextGameState(new GSPurchaseFailed(_Mediator));
                EndState = true;
            }
        }

        public void OnConsumeComplete(PurchaseConsumeResult result, UserCreditData creditData)
        {
            // A local function, so the same completion steps can run either straight away or as
            // the slot messenger's callback after the slot credit is updated.
            void CreditConfirmed()
            {
                _Mediator.GetService<IServer>().User.GetUserCredit(s => { }, true);

                // A missing flag counts as true. The very first purchase therefore fires
                // FIRST_PURCHASE, then stores false so later purchases skip it.
                if (DataManager.GetGameValue(FIRST_PURCHASE) as bool? ?? true)
                {
                    _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.FIRST_PURCHASE, _PurchaseCompletionData);
                    DataManager.SetGameValue(FIRST_PURCHASE, false);
                }

                _Mediator.GetService<IPlayerEventService>().TriggerEvent(PlayerEvent.Type.PURCHASE_SUCCESS, _PurchaseCompletionData);

                SetNextGameState(new GSPurchaseSuccess(_Mediator));
                EndState = true;
            }

            // Stored even when null or unverified. GSPurchaseSuccess skips its award step when
            // this is null.
            _Mediator.GetService<IPurchaseInstance>().NewCreditData = creditData;
            if (_PurchaseVerified)
            {
                // Credit products are pushed to a running slot first; for example, the id
                // "Coins_Credit_500" lowercases to contain "credit". A null id makes the ?. chain
                // null, which is not true, so it goes straight to CreditConfirmed.
                if (result.PurchaseData.Id?.ToLowerInvariant()?.Contains("credit") == true && _Mediator.IsServiceAlive<ISlotInstance>())
                    _Mediator.GetService<ISlotMessenger>().UpdateSlotCredit(false, CreditConfirmed);
                else
                    CreditConfirmed();
            }
            else
            {
                EndState = true;
                SetNextGameState(new GSPurchaseFailed(_Mediator));
            }
        }

        protected override void OnExit()
        {
            base.OnExit();

            _Mediator.GetService<IPurchaseConsumer>().DeregisterListener(this);
            _Mediator.GetService<IPurchaseVerifier>().DeregisterListener(this);
        }
    }
}
