/*
 * Background that takes an IPopupResizer.
 */
using Core.Interfaces.UI.Popups;

namespace Core.Interfaces.Store.Objects
{
    public interface IPopupBackground
    {
        void SetResizer(IPopupResizer resizer);
    }
}
