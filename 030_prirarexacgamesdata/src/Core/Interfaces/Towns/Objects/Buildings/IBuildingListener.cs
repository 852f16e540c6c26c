/*
 * Receives the id of the selected building and whether that building is available.
 */
namespace Core.Interfaces.Towns.Objects.Buildings
{
    public interface IBuildingListener
    {
        void OnBuildingSelected(string id, bool available);
    }
}
