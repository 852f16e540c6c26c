namespace Core.Interfaces.Server.Messages
{
    /// <summary>
    /// Base of the listeners of the server's messages service
    /// </summary>
    public interface IServerMessagesListener : IServerListener
    {
    }
}
