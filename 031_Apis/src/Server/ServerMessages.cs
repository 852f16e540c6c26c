/*
 * Wraps the remote message check and message-bonus redemption for the current client, converting
 * each response into a data object for the caller. A null response reaches the callback as null,
 * and a null callback is skipped.
 */
using System;
using Core.Common.Helper;
using Core.Data.Server.Messages;
using Core.Interfaces.Server;
using Core.Interfaces.Server.Messages;
using QuateTro.Apis.Midavik.v1.Data;
using Server.Helper;

namespace Server
{
  public class ServerMessages : IServerMessages
  {
    private readonly CoreServer _Server;
    private readonly Notifier<IServerMessagesListener> _Notifier = new Notifier<IServerMessagesListener>();

    public ServerMessages(CoreServer server)
    {
      _Server = server;
    }

    public Action<Type> OnMarkServiceDirty { get; set; }
    /// <summary>
    /// Nothing is cached here, so dirty marking has no effect.
    /// </summary>
    public void SetDirty(bool isDirty) { }

    public void GetMessages(Action<ServerMessagesData> onComplete)
    {
      _Server.RemoteMethod<MessageCheckResponse>(() => _Server.ServerService.Midavik.Users.GetMessages(_Server.ClientGuid),
        response =>
        {
          onComplete?.Invoke(response != null ? ServerConversion.ToData(response) : null);
        });
    }

    public void ClaimLegacyMessage(string code, Action<BonusClaimedData> onComplete)
    {
      // Redeems a message bonus code for the current client; the result is converted only when
      // present.
      _Server.RemoteMethod<BonusVoucherClaimResponse>(() => _Server.ServerService.Midavik.Users.
        RedeemMessageBonus(_Server.ClientGuid, code),
        result =>
        {
          onComplete?.Invoke(result != null ? result.ToData() : null);
        });
    }

    public void RegisterListener(IServerMessagesListener listener)
    {
      _Notifier.Register(listener);
    }

    public void DeregisterListener(IServerMessagesListener listener)
    {
      _Notifier.Deregister(listener);
    }
  }
}
