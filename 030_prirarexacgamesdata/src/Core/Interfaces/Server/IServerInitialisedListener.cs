/*
 * Server listener given the server once it has initialised.
 */
namespace Core.Interfaces.Server
{
    public interface IServerInitialisedListener : IServerListener
    {
        void OnServerInitialised(IServer server);
    }
}
