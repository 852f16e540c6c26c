using Core.Interfaces.Core.Input;

namespace Core.Interfaces.Towns.Objects.Ambients
{
    /// <summary>
    /// The town object that runs the town's ambient animations
    /// </summary>
    public interface IAmbientController : IEnable
    {
    }
}
