namespace Core.Interfaces.Heist.States
{
    /// <summary>
    /// A heist state that plays a tutorial
    /// </summary>
    public interface ITutorialState : IHeistState
    {
    }
}
