namespace Core.Interfaces.Towns.Instance
{
    /// <summary>
    /// Base of the listeners of a town instance
    /// </summary>
    public interface ITownListener
    {
    }
}
