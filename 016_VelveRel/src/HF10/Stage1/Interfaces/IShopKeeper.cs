namespace HF10.Stage1.Interfaces
{
    using Core.Interfaces.Core;

    /// <summary>
    /// Shopkeeper contract. Listeners subscribe through INotifier, and Reset comes from
    /// IResettable, so scene resets reach it.
    /// </summary>
    public interface IShopKeeper : INotifier<IShopKeeperListener>, IResettable
    {
        /// <summary>
        /// Returns if the shopkeeper is alert or not.
        /// </summary>
        bool IsAlert();

        /// <summary>
        /// Sets the shopkeeper state to distracted.
        /// This will start the shopkeeper patrol in distracted mode
        /// </summary>
        void Distract();

        /// <summary>
        /// Tells the shopkeeper to idle at home
        /// </summary>
        void Idle(float waitTime);

        /// <summary>
        /// Tells the shopkeeper to return to its home
        /// </summary>
        /// <param name="teaseDuration">The duration the shopkeeper should wait before returning at home</param>
        void Return(float teaseDuration);

        /// <summary>
        /// Tells the shopkeeper that the LumberJill is caught
        /// </summary>
        void Catch();
    }
}
