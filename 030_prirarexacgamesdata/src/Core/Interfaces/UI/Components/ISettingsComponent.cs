namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// The top bar's Settings button
    /// </summary>
    public interface ISettingsComponent : IUIButton
    {
    }
}
