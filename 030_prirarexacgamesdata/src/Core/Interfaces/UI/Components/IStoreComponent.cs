namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// The top bar's Store button
    /// </summary>
    public interface IStoreComponent : IUIButton
    {
    }
}
