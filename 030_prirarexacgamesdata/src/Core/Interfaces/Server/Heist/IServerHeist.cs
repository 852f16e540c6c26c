/*
 * Server heist calls: play a heist by id, post the coins won with a skill-win voucher, and fetch
 * static heist info. Each answers through a typed callback, and observers are
 * IServerHeistListener.
 */
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Server.Heist
{
    public interface IServerHeist : IServerService, INotifier<IServerHeistListener>
    {
        void PlayHeist(string heistId, Action<PlayHeistResponse> onComplete);

        void PostHeistComplete(long coinsWon, string skillWinVoucher, Action<HeistCompleteResponse> onComplete);
        void GetStaticHeistInfo(string id, Action<HeistStaticData> onComplete, bool forced);
    }
}
