namespace Core.Interfaces.Server.Economy
{
    /// <summary>
    /// Base of the listeners of the server's economy service
    /// </summary>
    public interface IServerEconomyListener : IServerListener
    {
    }
}
