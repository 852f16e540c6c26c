namespace Core.Interfaces.Core.Animations
{
    using System;
    using Kraken.Core.Interfaces;
    using OpenTK;

    /// <summary>
    /// Defines an interface for displaying a bordered textbox containing a TextMesh.
    /// </summary>
    public interface ITextBox : IVisible, Kraken.Core.Interfaces.IDisposable, INameable
    {
        /// <summary>
        /// Changes the current TextMesh to display new text.
        /// </summary>
        /// <param name="text">New text.</param>
        /// <param name="changeTime">Time to animate the textbox changing.</param>
        /// <param name="onComplete">Callback that is called when the size change has completed</param>
        void ChangeText(string text, TimeSpan changeTime, Action onComplete = null);

        /// <summary>
        /// Re-sises the TextBox
        /// </summary>
        /// <param name="newSize">The size we are animating to</param>
        /// <param name="changeTime">Time to animate the size change</param>
        /// <param name="finishAction">The function called when we've finished changing size</param>
        void ChangeSize(Vector2 newSize, TimeSpan changeTime, Action finishAction = null);
    }
}
