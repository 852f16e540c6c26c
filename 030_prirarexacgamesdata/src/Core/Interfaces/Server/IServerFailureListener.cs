/*
 * Server listener given a failure as the server, a numeric code and a payload string.
 */
namespace Core.Interfaces.Server
{
    public interface IServerFailureListener : IServerListener
    {
        void OnServerFailed(IServer server, int failCode, string payload);
    }
}
