namespace Core.Interfaces.Towns.Objects.Buildings.Sign
{
    /// <summary>
    /// The sign over a town building
    /// </summary>
    public interface IBuildingSign
    {
    }
}
