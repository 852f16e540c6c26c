namespace Core.Interfaces.UI.Components
{
    /// <summary>
    /// The top bar's HiRollerSideBar button
    /// </summary>
    public interface IHiRollerSideBarComponent : IUIButton
    {
    }
}
