/*
 * Building lock with settable visibility, a cost label set from a long, and an Unlock call.
 */
namespace Core.Interfaces.Towns.Objects.Buildings
{
    public interface IBuildingLock
    {
        bool Visible { get; set; }
        void SetCostText(long cost);

        void Unlock();
    }
}
