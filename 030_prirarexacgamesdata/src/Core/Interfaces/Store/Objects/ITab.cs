/*
 * UI button used as a tab that can be set active or inactive.
 */
using Core.Interfaces.UI.Components;

namespace Core.Interfaces.Store.Objects
{
    public interface ITab : IUIButton
    {
        void SetActive(bool toActive);
    }
}
