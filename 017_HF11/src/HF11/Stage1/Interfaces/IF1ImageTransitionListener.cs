/*
 * Callbacks an image transition raises when it covers the screen on entry, covers it again on
 * exit, and finishes.
 */
namespace HF11.Stage1.Interfaces
{
    public interface IF1ImageTransitionListener
    {
        void OnEnterScreenCover(IF1ImageTransition transition);
        void OnExitScreenCover(IF1ImageTransition transition);
        void OnTransitionComplete(IF1ImageTransition transition);
    }
}
