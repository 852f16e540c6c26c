/*
 * Listener that ILightPattern notifies through OnPatternComplete when a pattern finishes.
 */
namespace Core.Interfaces.Towns.Listeners
{
    public interface ILightPatternListener
    {
        void OnPatternComplete();
    }
}
