/*
 * Receives the slider and its proportion while it moves, and again when the move ends.
 */
using Core.Interfaces.UI.Components;

namespace Core.Interfaces.UI.Listeners
{
    public interface ISliderListener
    {
        void OnSliderMove(ISlider slider, float proportion);
        void OnSliderMoveEnd(ISlider slider, float proportion);
    }
}
