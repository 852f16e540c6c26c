using Core.Interfaces.Core;

namespace HF09.Stage2.Interfaces
{
    /// <summary>
    /// Implement this interface to recieve completion events from <see cref="IStage2Helicopter"/> objects.
    /// </summary>
    public interface IStage2HelicopterListener : IListener
    {
        /// <summary>
        /// Called when <see cref="IStage2Helicopter"/> has been tapped.
        /// </summary>
        void OnTapped(IStage2Helicopter helicopter);

        /// <summary>
        /// Called when <see cref="IStage2Helicopter"/> has complete the stage fully.
        /// </summary>
        void OnComplete(IStage2Helicopter helicopter);

        /// <summary>
        /// Called when <see cref="IStage2Helicopter"/> has flown off the screen;
        /// </summary>
        void OnFlownOffScreen(IStage2Helicopter helicopter);
    }
}
