namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// The top bar's Home button
    /// </summary>
    public interface IHomeComponent : IUIButton
    {
    }
}
