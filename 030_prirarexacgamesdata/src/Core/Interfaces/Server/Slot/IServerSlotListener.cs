namespace Core.Interfaces.Server.Slot
{
    /// <summary>
    /// Base of the listeners of the server's slot service
    /// </summary>
    public interface IServerSlotListener : IServerListener
    {
    }
}
