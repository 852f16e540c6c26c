/*
 * Separate callbacks for increasing and for decreasing the stake.
 */
namespace Core.Interfaces.UI.Listeners
{
    public interface IStakeChangeListener
    {
        void OnIncreaseStake();
        void OnDecreaseStake();
    }
}
