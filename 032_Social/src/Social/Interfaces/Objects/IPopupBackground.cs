/*
 * Lets a popup background be given the resizer that sets its clipping.
 */
using Core.Interfaces.UI.Popups;

namespace Social.Interfaces.Objects
{
    public interface IPopupBackground
    {
        void SetResizer(IPopupResizer resizer);
    }
}
