/*
 * Observer told the credit bonzo has transitioned in.
 */
namespace Core.Interfaces.Slots.UI
{
    public interface ICreditBonzoListener
    {
        void OnBonzoTransitionIn();
    }
}
