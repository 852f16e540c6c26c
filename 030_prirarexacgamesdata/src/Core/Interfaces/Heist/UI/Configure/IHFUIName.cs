/*
 * Carries a configuration name, so IHeistUI.SetConfiguration can take this in place of a string.
 */
namespace Core.Interfaces.Heist.UI.Configure
{
    public interface IHFUIName
    {
        string Name { get; }
    }
}
