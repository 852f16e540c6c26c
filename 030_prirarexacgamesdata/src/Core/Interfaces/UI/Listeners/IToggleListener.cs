/*
 * Receives the toggle and the state it is switching to.
 */
using Core.Interfaces.UI.Components;

namespace Core.Interfaces.UI.Listeners
{
    public interface IToggleListener
    {
        void OnToggle(IToggle toggle, bool toActive);
    }
}
