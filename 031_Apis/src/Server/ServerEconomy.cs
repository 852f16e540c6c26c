/*
 * Requests and caches the player's free-credit timers and credit wheel data, claims free credit
 * and confirms store purchases, all through remote calls on the shared CoreServer. Timer and wheel
 * reads are answered from cached data unless it is missing, older than ExpiryTime, forced, or
 * flagged dirty. In that case one remote fetch is made, and every caller that queued in the
 * meantime is answered from its result. Successful claims and purchases push fresh credit and
 * progression data through the update hooks, and registered listeners hear about timer and wheel
 * refreshes.
 */
using System;
using Core.Common.Helper;
using Core.Data.Server;
using Core.Data.Server.Enums;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.Responses;
using Core.Data.Server.Store;
using Core.Data.Server.User;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Economy;
using QuateTro.Apis.Midavik.v1.Data;
using Server.Helper;
using UserProgressionData = Core.Data.Server.User.UserProgressionData;

namespace Server
{
  public class ServerEconomy : IServerEconomy
  {
    /// <summary>
    /// Dirty-flag key checked by GetFreeCreditTimers; a set flag forces a remote fetch.
    /// </summary>
    private const string TIMERS_DIRTY = "Timers";
    /// <summary>
    /// Dirty-flag key checked by GetCreditWheelData in the same way.
    /// </summary>
    private const string WHEEL_DIRTY = "Wheel";
    private readonly CoreServer _Server;
    /// <summary>
    /// Shared by both caches, so refreshing timers, wheel or a successful claim renews the age of
    /// all cached data at once.
    /// </summary>
    private DateTime _LastUpdated;

    private bool OutOfDate
    {
      get
      {
        var now = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
        // Example: with ExpiryTime of 5 minutes and the last refresh 6 minutes ago the data is
        // stale; exactly 5 minutes still counts as fresh because the comparison is strict.
        return now - _LastUpdated > ExpiryTime;
      }
    }

    private readonly Notifier<IServerEconomyListener> _Notifier = new Notifier<IServerEconomyListener>();
    /// <summary>
    /// Queue of callers waiting for timer data; a non-empty queue means the first caller is already
    /// serving or fetching.
    /// </summary>
    private readonly Notifier<Action<FreeCreditTimerData>> _FreeCreditTimerCallbacks = new Notifier<Action<FreeCreditTimerData>>();
    private readonly Notifier<Action<WheelData>> _WheelCallbacks = new Notifier<Action<WheelData>>();
    internal FreeCreditTimerData FreeCreditTimerData { get; set; }
    internal WheelData WheelData { get; set; }
    internal Action<UserCreditData> OnUserCreditDataUpdated { get; set; }
    internal Action<UserProgressionData> OnUserProgressDataUpdated { get; set; }
    private readonly DirtyFlags<string> _DirtyFlags = new DirtyFlags<string>();
    internal TimeSpan ExpiryTime { get; set; }
    public Action<Type> OnMarkServiceDirty { get; set; }
    public long LevelsRequiredPerTown { get; set; }

    public ServerEconomy(CoreServer server, TimeSpan expiryTime)
    {
      _Server = server;
      ExpiryTime = expiryTime;
    }

    /// <summary>
    /// Only marks every flag; passing false leaves flags that are already set unchanged.
    /// </summary>
    public void SetDirty(bool isDirty)
    {
      if (isDirty)
      {
        _DirtyFlags.MarkAll();
      }
    }

    public void ConfirmPurchase(string package, string confirmation, Action<PurchaseConfirmData> onComplete)
    {
      var confirmationCode = new PurchaseConfirmation
      {
        ConfirmationCode = new Text { Value = confirmation }
      };

      // The platform argument is "Android" only in ANDROID game mode and "iOS" for any other mode.
      _Server.RemoteMethod<OnPurchaseCompleteResponse>(() =>
        _Server.ServerService.
        Midavik.
        Users.Confirmpurchase(
          confirmationCode,
          _Server.ClientGuid,
          package,
          " ",
          Kraken.Core.GameLogic.GameCore.CurrentGameMode == Kraken.Core.GameLogic.GameCore.GameMode.ANDROID ? "Android" : "iOS"
        ), response =>
      {
        // Credit hook fires before the caller's callback; a missing Success value is reported as
        // false.
        OnUserCreditDataUpdated?.Invoke(response.CurrentCredit.ToData());
        onComplete(new PurchaseConfirmData(response.Success.GetValueOrDefault(false), response.CurrentCredit.ToData()));
      });
    }

    public void ClaimFreeCredit(Action<FreeCreditClaimData> onComplete, FreeCreditType freeCreditType)
    {
      _Server.RemoteMethod<ClaimFreeCreditResponse>(() => _Server.ServerService.Midavik.Users.Claimfreecredit(_Server.ClientGuid, (int)freeCreditType), response =>
      {
        // A null or unsuccessful response leaves all cached state untouched and yields an empty
        // FreeCreditClaimData.
        if (response != null && response.DidSucceed.GetValueOrDefault())
        {
          _LastUpdated = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
          FreeCreditTimerData = response.CurrentFreeCreditTimers.ToData();
          OnUserCreditDataUpdated?.Invoke(response.CurrentCredit.ToData());
          OnUserProgressDataUpdated?.Invoke(response.ProgressionData.ToData());
          // The true argument marks this update as coming from a claim, unlike the false sent by a
          // plain timer fetch.
          _Notifier.Invoke<IServerEconomyFreeCreditListener>(s => s.OnFreeCreditUpdated(response.CurrentFreeCreditTimers.ToData(), true));
          lock (_FreeCreditTimerCallbacks)
          {
            // The claim's fresh timers also answer any GetFreeCreditTimers callers still waiting
            // in the queue.
            _FreeCreditTimerCallbacks.Invoke<Action<FreeCreditTimerData>>(s => s?.Invoke(response.CurrentFreeCreditTimers.ToData()));
            _FreeCreditTimerCallbacks.Clear();
          }

          var claimData = ServerConversion.ToData(response.CurrentFreeCreditTimers);
          // A missing Multiplier is reported as 0.
          var temp = new FreeCreditClaimData(response.DidSucceed.GetValueOrDefault(false), response.CurrentCredit.ToData(), response.ProgressionData.ToData(), claimData, response.Multiplier.GetValueOrDefault(0));
          onComplete(temp);
        }
        else
        {
          onComplete(new FreeCreditClaimData());
        }
      });
    }

    public void GetFreeCreditTimers(Action<FreeCreditTimerData> onComplete, bool forced)
    {
      if (_DirtyFlags.Consume(TIMERS_DIRTY))
      {
        forced = true;
      }

      lock (_FreeCreditTimerCallbacks)
      {
        // Only the first caller goes on to serve or fetch; later callers just enqueue and are
        // answered when that caller drains the queue.
        if (_FreeCreditTimerCallbacks.Any())
        {
          _FreeCreditTimerCallbacks.Add(onComplete);
          return;
        }
        else
        {
          _FreeCreditTimerCallbacks.Add(onComplete);
        }
      }

      // Cache hit: answered at once with no remote call when data exists, is within ExpiryTime and
      // no refresh was forced.
      if (FreeCreditTimerData != null && !OutOfDate && !forced)
      {
        lock (_FreeCreditTimerCallbacks)
        {
          _FreeCreditTimerCallbacks.Invoke<Action<FreeCreditTimerData>>(s => s?.Invoke(FreeCreditTimerData));
          _FreeCreditTimerCallbacks.Clear();
        }
        return;
      }
      _Server.RemoteMethod<UserFreeCreditTimers>(() => _Server.ServerService.Midavik.Users.Getfreecredittimers(_Server.ClientGuid), freeCreditTimers =>
      {
        // Renews the shared timestamp, caches the result, notifies listeners, then drains every
        // queued callback.
        _LastUpdated = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
        FreeCreditTimerData = freeCreditTimers.ToData();
        _Notifier.Invoke<IServerEconomyFreeCreditListener>(s => s.OnFreeCreditUpdated(freeCreditTimers.ToData(), false));
        lock (_FreeCreditTimerCallbacks)
        {
          _FreeCreditTimerCallbacks.Invoke<Action<FreeCreditTimerData>>(s => s?.Invoke(freeCreditTimers.ToData()));
          _FreeCreditTimerCallbacks.Clear();
        }
      });
    }

    /// <summary>
    /// Same queueing and caching scheme as GetFreeCreditTimers; the cache counts as usable only
    /// when both standard and super segment lists are non-null.
    /// </summary>
    public void GetCreditWheelData(Action<WheelData> onComplete, bool forced)
    {
      if (_DirtyFlags.Consume(WHEEL_DIRTY))
      {
        forced = true;
      }

      lock (_WheelCallbacks)
      {
        if (_WheelCallbacks.Any())
        {
          _WheelCallbacks.Add(onComplete);
          return;
        }
        else
        {
          _WheelCallbacks.Add(onComplete);
        }
      }

      if (WheelData.StandardWheelSegments != null && WheelData.SuperWheelSegments != null && !OutOfDate && !forced)
      {
        lock (_WheelCallbacks)
        {
          _WheelCallbacks.Invoke<Action<WheelData>>(s => s?.Invoke(WheelData));
          _WheelCallbacks.Clear();
        }
        return;
      }
      _Server.RemoteMethod<FreeCreditWheelValuesResponse>(() => _Server.ServerService.Midavik.Users.Getfreecreditwheels(_Server.ClientGuid), response =>
      {
        _LastUpdated = ConversionMethods.AdjustedFromServer(DateTime.UtcNow);
        WheelData = response.ToData();
        // Listeners are notified before queued callbacks receive the new wheel data.
        _Notifier.Invoke<IServerEconomyWheelDataListener>(s => s.OnWheelDataUpdated(response.ToData()));
        lock (_WheelCallbacks)
        {
          _WheelCallbacks.Invoke<Action<WheelData>>(s => s?.Invoke(response.ToData()));
          _WheelCallbacks.Clear();
        }
      });
    }

    /// <summary>
    /// Listeners are reached through the IServerEconomyFreeCreditListener and
    /// IServerEconomyWheelDataListener subtypes, so one registration covers both kinds of update.
    /// </summary>
    public void RegisterListener(IServerEconomyListener listener)
    {
      _Notifier.Register(listener);
    }

    public void DeregisterListener(IServerEconomyListener listener)
    {
      _Notifier.Deregister(listener);
    }
  }
}
