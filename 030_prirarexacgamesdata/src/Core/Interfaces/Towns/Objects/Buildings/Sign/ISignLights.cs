/*
 * Enableable sign lights whose visibility can be set but not read.
 */
using Core.Interfaces.Core.Input;


namespace Core.Interfaces.Towns.Objects.Buildings.Sign
{
    public interface ISignLights : IEnable
    {
        bool Visible { set; }
    }
}
