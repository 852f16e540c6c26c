namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// The top bar's Social button
    /// </summary>
    public interface ISocialComponent : IUIButton
    {
    }
}
