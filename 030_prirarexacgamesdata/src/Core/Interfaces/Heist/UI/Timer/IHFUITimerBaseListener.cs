namespace Core.Interfaces.Heist.UI.Timer
{
    /// <summary>
    /// Base of the listeners of a heist HUD timer
    /// </summary>
    public interface IHFUITimerBaseListener
    {
    }
}
