namespace Core.Interfaces.Server.Town
{
    /// <summary>
    /// Base of the listeners of the server's town service
    /// </summary>
    public interface IServerTownListener : IServerListener
    {
    }
}
