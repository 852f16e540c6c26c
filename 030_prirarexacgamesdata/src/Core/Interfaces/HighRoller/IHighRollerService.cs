/*
 * High-roller service. It is initialised from an IServer with a completion callback. It exposes
 * the high-roller flag, credit and level thresholds, and town data keyed by string. It checks
 * whether slots and towns are unlocked, returns a high-roller town id and the credit needed to
 * unlock a slot, and notifies IHighRollerServiceListener observers.
 */
using Core.Data.Server.Wrappers;
using Core.Interfaces.Core;
using Core.Interfaces.Server;
using System;
using System.Collections.Generic;

namespace Core.Interfaces.HighRoller
{
    public interface IHighRollerService : INotifier<IHighRollerServiceListener>
    {
        bool IsHighRoller { get; }
        long CreditThreshold { get; }
        long LevelThreshold { get; }
        Dictionary<string, TownData> HighRollerTownData { get; }

        void Initialise(IServer server, Action onComplete);
        bool HasUpdated();

        bool IsHighRollerSlotUnlocked(string id);
        bool IsHighRollerTownUnlocked(string id = "");

        string GetHighRollerTownId();

        long GetCreditRequiredToUnlockSlot(string id);
    }
}
