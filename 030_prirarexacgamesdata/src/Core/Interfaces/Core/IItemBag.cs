namespace Core.Interfaces.Core
{
    using System;
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Defines an interface for containers that manage named items.
    /// </summary>
    public interface IItemBag
    {
        /// <summary>
        /// Gets an item from the container.
        /// </summary>
        /// <param name="name">Optional item name parameter.</param>
        /// <typeparam name="T">Item type.</typeparam>
        /// <returns>Instance of the specified type.</returns>
        T Get<T>(string name = null) where T : INameable;

        /// <summary>
        /// Gets an item from the container.
        /// </summary>
        /// <param name="predicate">Predicate by which to filter objects of the specified type.</param>
        /// <typeparam name="T">Item type</typeparam>
        /// <returns>Instance of the specified type.</returns>
        T Get<T>(Func<T, bool> predicate) where T : INameable;

        /// <summary>
        /// Gets all items of the specified type.
        /// </summary>
        /// <typeparam name="T">Item type</typeparam>
        /// <returns>Instances of the specific type.</returns>
        T[] GetAll<T>() where T : INameable;
    }
}
