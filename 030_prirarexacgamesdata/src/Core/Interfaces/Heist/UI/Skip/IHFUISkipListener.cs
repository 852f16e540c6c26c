/*
 * Listener with one parameterless callback that reports a skip.
 */
namespace Core.Interfaces.Heist.UI.Skip
{
    public interface IHFUISkipListener
    {
        void Skipped();
    }
}
