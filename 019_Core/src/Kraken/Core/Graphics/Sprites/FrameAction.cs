using System;

namespace Kraken.Core.Graphics.Sprites {
    internal class FrameAction : Object {
        private Action<AnimSprite> _OnFrameAction;

        /// <summary>
        ///     Gets the frame the event is attached to
        /// </summary>
        /// <returns>The frame number</returns>
        public int Frame { get; }

        /// <summary>
        ///     Gets the action to perform
        /// </summary>
        /// <returns>Actions to be performed</returns>
        public Action<AnimSprite> OnFrameAction => _OnFrameAction;

        /// <summary>
        ///     Gets wether or not to keep the event after performing it
        /// </summary>
        public bool ShouldRemove { get; }
        
        /// <summary>
        /// Values are stored unchecked, so a null onFrame or any frame number is accepted.
        /// </summary>
        public FrameAction(int frame, Action<AnimSprite> onFrame, bool shouldRemove) {
            Frame = frame;
            _OnFrameAction = onFrame;
            ShouldRemove = shouldRemove;
        }
        
        /// <summary>
        /// Clears the callback so anything it captures is released; OnFrameAction returns null
        /// afterwards.
        /// </summary>
        public override void Dispose() {
            _OnFrameAction = null;
        }
    }
}
