/*
 * Heist UI background whose size is switched by one flag, where true selects large.
 */
namespace Core.Interfaces.Heist.UI.Back
{
    public interface IHFUIBackground : IHFUIComponent
    {
        void SetSize(bool toLarge);
    }
}
