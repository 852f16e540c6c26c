namespace Core.Interfaces.Server
{
    /// <summary>
    /// Base of the listeners of the game server
    /// </summary>
    public interface IServerListener
    {
    }
}
