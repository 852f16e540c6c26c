namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// The top bar's World button
    /// </summary>
    public interface IWorldComponent : IUIButton
    {
    }
}
