/*
 * UI slider that is set to a float proportion and reports movement to ISliderListener.
 */
using Core.Interfaces.Core;
using Core.Interfaces.UI.Listeners;

namespace Core.Interfaces.UI.Components
{
    public interface ISlider : IUIComponent, INotifier<ISliderListener>
    {
        void SetProportion(float proportion);
    }
}
