using Kraken.Core.Interfaces;

namespace Kraken.Core.Graphics.Glide
{
    /// <summary>
    /// Holds tweens and advances them every frame through the <see cref="UpdateService"/>
    /// </summary>
    public class Tweener : Tween.TweenerImpl, IUpdateable
    {
        /// <summary>
        /// Remembered so Dispose only unregisters a tweener that registered itself.
        /// </summary>
        private readonly bool _UseObjectManager;

        /// <summary>
        /// A tweener shared by everything that does not keep its own
        /// </summary>
        public static Tweener Global { get; } = new Tweener();

        /// <param name="useObjectManager">register with the <see cref="UpdateService"/>; false means the owner calls Update itself</param>
        public Tweener(bool useObjectManager = true)
        {
            _UseObjectManager = useObjectManager;
            if (_UseObjectManager)
                UpdateService.RegisterUpdateableObject(this);
        }

        /// <summary>
        /// Always true: pausing goes through Pause, which makes Update return early.
        /// </summary>
        public bool CanUpdate()
        {
            return true;
        }

        /// <summary>
        /// Stops every tween and leaves the <see cref="UpdateService"/>
        /// </summary>
        public void Dispose()
        {
            // Tweens stop where they are and their OnComplete is not called.
            Cancel();
            if (_UseObjectManager)
                UpdateService.UnRegisterUpdateableObject(this);
        }
    }
}
