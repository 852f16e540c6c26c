/*
 * Server economy calls: purchase confirmation, free-credit claims by type, free-credit timers and
 * credit wheel data, each answered through a typed callback. It exposes the levels required per
 * town, is an IServerService that can be marked dirty, and notifies IServerEconomyListener
 * observers.
 */
using Core.Data.Server.Enums;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.Responses;
using Core.Data.Server.Store;
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Server.Economy
{
    public interface IServerEconomy : IServerService, INotifier<IServerEconomyListener>
    {
        long LevelsRequiredPerTown { get; }

        void ConfirmPurchase(string package, string confirmation, Action<PurchaseConfirmData> onComplete);

        void ClaimFreeCredit(Action<FreeCreditClaimData> onComplete, FreeCreditType freeCreditType);
        void GetFreeCreditTimers(Action<FreeCreditTimerData> onComplete, bool forced);
        void GetCreditWheelData(Action<WheelData> onComplete, bool forced);
    }
}
