/*
 * Server slot calls: start a session for a slot id and end it, get a game URL with a staging flag,
 * and fetch static slot info and stake data, both the user's defaults and per slot. Each uses a
 * callback, and observers are IServerSlotListener.
 */
using Core.Data.Server.Slot;
using Core.Data.Server.Town;
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Server.Slot
{
    public interface IServerSlot : IServerService, INotifier<IServerSlotListener>
    {
        void StartSlotSession(string slotId, Action onComplete);

        void GetSlotGameURL(string gameID, bool isStaging, Action<SlotGameURLResponse> onComplete);

        void EndSlotSession(Action onComplete);

        void GetStaticSlotInfo(string id, Action<SlotStaticData> onComplete, bool forced);

        void GetUserDefaultStakes(Action<StakeData> onComplete, bool forced);

        void GetSlotStakes(Action<StakeData> onComplete, string slotID, bool forced);
    }
}
