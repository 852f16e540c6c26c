namespace HF08.Stage1.Interfaces
{
    using Core.Interfaces.Core;
    using Core.Interfaces.Interaction;
    using OpenTK;

    /// <summary>
    /// An interface for wheel type objects.
    /// </summary>
    public interface IWheel : INotifier<IWheelListener>, IStagable, IHitbox, IResettable
    {
        /// <summary>Gets or sets whether the wheel is active.</summary>
        bool Active { get; set; }

        /// <summary>Gets a center point for the wheel.</summary>
        Vector2 Center { get; }

        /// <summary>
        /// Breaks this instance.
        /// </summary>
        /// <param name="skip">if set to <c>true</c> [skip].</param>
        void Break(bool skip = false);
    }
}
