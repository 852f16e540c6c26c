namespace Core.Interfaces.Server.Store
{
    /// <summary>
    /// Base of the listeners of the server's store service
    /// </summary>
    public interface IServerStoreListener : IServerListener
    {
    }
}
