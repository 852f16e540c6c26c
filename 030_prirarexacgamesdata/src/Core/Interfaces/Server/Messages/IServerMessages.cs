/*
 * Server messages: fetch message data and claim a legacy message by code, each through a typed
 * callback; observers are IServerMessagesListener.
 */
using Core.Data.Server.Messages;
using Core.Interfaces.Core;
using System;

namespace Core.Interfaces.Server.Messages
{
    public interface IServerMessages : IServerService, INotifier<IServerMessagesListener>
    {
        void GetMessages(Action<ServerMessagesData> onComplete);

        void ClaimLegacyMessage(string code, Action<BonusClaimedData> onComplete);
    }
}
