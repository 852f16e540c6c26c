/*
 * Wraps the heist remote calls of a CoreServer: playing a heist, claiming its skill-win voucher
 * and fetching static heist info. Play and claim results are handed to the internal credit,
 * progression and town callbacks before the caller's onComplete runs. Static info is cached with a
 * timestamp, and requests for the same id made while a fetch is pending are queued in
 * _StaticCallbacks and answered together. SetDirty(true) calls MarkAll on the dirty flags, and
 * GetStaticHeistInfo consumes the "Heist" flag to force a refetch.
 */
using System;
using Core.Common.Helper;
using Core.Data.Server;
using Core.Data.Server.Responses;
using Core.Data.Server.Town;
using Core.Data.Server.User;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Heist;
using Core.Interfaces.Server.Town;
using QuateTro.Apis.Midavik.v1.Data;
using Server.Helper;
using UserProgressionData = Core.Data.Server.User.UserProgressionData;

namespace Server
{
  public class ServerHeist : IServerHeist
  {
    private const string HEIST_DIRTY = "Heist";
    private readonly CoreServer _Server;
    private DateTime _LastUpdated;
    /// <summary>
    /// True once the server-adjusted clock has moved past _LastUpdated by more than ExpiryTime,
    /// e.g. with a five-minute expiry, a fetch made six minutes ago is out of date.
    /// </summary>
    private bool OutOfDate
    {
      get
      {
        var now = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
        return now - _LastUpdated > ExpiryTime;
      }
    }
    private readonly Notifier<IServerHeistListener> _Notifier = new Notifier<IServerHeistListener>();
    private readonly Notifier<Action<HeistStaticData>> _StaticCallbacks = new Notifier<Action<HeistStaticData>>();
    private readonly DirtyFlags<string> _DirtyFlags = new DirtyFlags<string>();

    private HeistStaticData HeistStaticData { get; set; }
    private string _PendingHeistId;
    internal Action<UserCreditData> OnUserCreditUpdated { get; set; }
    internal Action<UserProgressionData> OnUserProgressionUpdated { get; set; }
    internal Action<TownProgressionData> OnTownProgressionUpdated { get; set; }
    internal TimeSpan ExpiryTime { get; set; }

    public ServerHeist(CoreServer server, TimeSpan expiryTime)
    {
      _Server = server;
      ExpiryTime = expiryTime;
    }

    public Action<Type> OnMarkServiceDirty { get; set; }

    public void SetDirty(bool isDirty)
    {
      if (isDirty)
      {
        _DirtyFlags.MarkAll();
      }
    }

    public void PlayHeist(string heistId, Action<PlayHeistResponse> onComplete)
    {
      _Server.RemoteMethod<HeistInstanceResponse>(() =>
          _Server.ServerService.Midavik.Games.Playheist(heistId, _Server.ClientGuid, " "), response =>
          {
            var serverTime = ConversionMethods.DateFromServer(response.ServerTime.GetValueOrDefault(0));
            var instance = ServerConversion.ToData(response.Instance);

            // These callbacks fire before onComplete, so the owning server's credit and
            // progression data are already updated when the caller sees the result.
            OnUserCreditUpdated?.Invoke(response.PostGameUserCredit.ToData());
            OnUserProgressionUpdated?.Invoke(response.UserProgressionData.ToData());
            OnTownProgressionUpdated?.Invoke(response.TownProgressionData.ToData());

            var data = new PlayHeistResponse(
              response.Successful.GetValueOrDefault(false),
              instance,
              response.PostGameUserCredit.ToData(),
              response.SkillWinVoucherID,
              response.TownProgressionData.ToData(),
              response.UserProgressionData.ToData());

            onComplete(data);
          });
    }

    public void PostHeistComplete(long coinsWon, string skillWinVoucher, Action<HeistCompleteResponse> onComplete)
    {
      _Server.RemoteMethod<HeistVoucherClaimResponse>(() =>
      {
        var claim = _Server.ServerService.Midavik.Games.Claimheistvoucher(
          _Server.ClientGuid,
          skillWinVoucher);
        // Overwrites ClaimedAmount on the returned response with the caller's coinsWon before it
        // reaches the response handler.
        claim.ClaimedAmount = coinsWon;
        return claim;
      },
          response =>
          {
            var serverTime = ConversionMethods.DateFromServer(response.ServerTime.GetValueOrDefault(0));
            OnUserCreditUpdated?.Invoke(response.PostClaimUserCredit.ToData());
            // A claim changes credit, so the town service is flagged for the owner to treat as
            // dirty.
            OnMarkServiceDirty?.Invoke(typeof(IServerTown));
            onComplete(new HeistCompleteResponse(response.DidSucceed.GetValueOrDefault(false), response.PostClaimUserCredit.ToData()));
          });
    }

    public void GetStaticHeistInfo(string id, Action<HeistStaticData> onComplete, bool forced)
    {
      // Consuming the flag clears it, so only this one request is turned into a forced refetch.
      if (_DirtyFlags.Consume(HEIST_DIRTY))
      {
        forced = true;
      }

      lock (_StaticCallbacks)
      {
        // A non-empty queue means a fetch is already in flight for _PendingHeistId.
        if (_StaticCallbacks.Any())
        {
          // A different id gets its own fetch, whose result goes straight to this caller and is
          // neither cached nor broadcast.
          if (_PendingHeistId != id)
          {
            _Server.RemoteMethod<HeistInfo>(() =>
            _Server.ServerService.Midavik.Games.Getheistinfo(id), heistInfo => onComplete?.Invoke(heistInfo.ToData()));
            return;
          }
          _StaticCallbacks.Add(onComplete);
          return;
        }
        else
        {
          // The first caller starts the queue and records which id the coming fetch is for.
          _StaticCallbacks.Add(onComplete);
          _PendingHeistId = id;
        }
      }

      // The cache is served only when it holds a named heist, has not expired and no refresh was
      // forced; the queued callbacks are then answered at once.
      if (!string.IsNullOrEmpty(HeistStaticData.Name) && !OutOfDate && !forced)
      {
        lock (_StaticCallbacks)
        {
          _StaticCallbacks.Invoke<Action<HeistStaticData>>(s => s?.Invoke(HeistStaticData));
          _StaticCallbacks.Clear();
        }
        return;
      }

      _Server.RemoteMethod<HeistInfo>(() =>
      _Server.ServerService.Midavik.Games.Getheistinfo(id), heistInfo =>
      {
        // The cache and its timestamp are updated before listeners and queued callbacks are told,
        // so a request arriving during notification can be served from the cache.
        HeistStaticData = heistInfo.ToData();
        _LastUpdated = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
        _Notifier.Invoke<IServerHeistDataListener>(s => s.OnHeistDataUpdated(heistInfo.ToData()));
        lock (_StaticCallbacks)
        {
          _StaticCallbacks.Invoke<Action<HeistStaticData>>(s => s?.Invoke(heistInfo.ToData()));
          // Clearing the queue ends the pending state, so the next call starts a new fetch.
          _StaticCallbacks.Clear();
        }
      });
    }

    public void RegisterListener(IServerHeistListener listener)
    {
      _Notifier.Register(listener);
    }

    public void DeregisterListener(IServerHeistListener listener)
    {
      _Notifier.Deregister(listener);
    }
  }
}
