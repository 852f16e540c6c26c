namespace Core.Interfaces.Server.User
{
    /// <summary>
    /// Base of the listeners of the server's user service
    /// </summary>
    public interface IServerUserListener : IServerListener
    {
    }
}
