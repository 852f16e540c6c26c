/*
 * Root server connection. Initialise takes a mediator, project and endpoint, plus an optional
 * headless flag and custom GUID, and Announce returns InitialConnectionData through a callback.
 * Content, user, town, slot, heist, economy, store and messages are each a sub-service property.
 * It reports the client GUID, project, platform and staging state, and the endpoint can be set.
 * AnyCommsPending checks for outstanding calls, and listeners are IServerListener subtypes.
 */
using Core.Data.Server.Responses;
using Core.Interfaces.Core;
using Core.Interfaces.Server.Content;
using Core.Interfaces.Server.Economy;
using Core.Interfaces.Server.Heist;
using Core.Interfaces.Server.Messages;
using Core.Interfaces.Server.Slot;
using Core.Interfaces.Server.Store;
using Core.Interfaces.Server.Town;
using Core.Interfaces.Server.User;
using System;

namespace Core.Interfaces.Server
{
    public interface IServer : INotifier<IServerListener>
    {
        void Initialise(IMediator mediator, string project, string endpoint, bool headless = false, string customGuid = "");

        void Announce(Action<InitialConnectionData> onComplete);

        string ClientGuid { get; }

        string ServerProject { get; }

        string ServerEndPoint { get; set; }

        string Platform { get; }

        bool IsStaging();

        IServerContent Content { get; }
        IServerUser User { get; }
        IServerTown Town { get; }
        IServerSlot Slot { get; }
        IServerHeist Heist { get; }
        IServerEconomy Economy { get; }
        IServerStore Store { get; }
        IServerMessages Messages { get; }

        bool AnyCommsPending();
    }
}
