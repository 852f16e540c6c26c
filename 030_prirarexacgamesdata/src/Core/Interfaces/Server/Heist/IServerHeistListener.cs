namespace Core.Interfaces.Server.Heist
{
    /// <summary>
    /// Base of the listeners of the server's heist service
    /// </summary>
    public interface IServerHeistListener : IServerListener
    {
    }
}
