namespace Core.Interfaces.Core.Animations
{
    using System.Collections.Generic;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Interfaces;

    /// <summary>
    /// Defines an interface for managing a character made up of a single sprite.
    /// </summary>
    public interface ICharacter : IVisible, IDisposable, ITranslatable, ILayoutUpdateable, IRotatable, IScalable, IAlphable, IColourable, INameable
    {
        /// <summary>
        /// Sets whether or not the animation should play.
        /// </summary>
        bool Playing { get; set; }

        /// <summary>
        /// Gets the key of the currently playing animation.
        /// </summary>
        string CurrentKey { get; }

        /// <summary>
        /// Gets the currently playing animation sprite.
        /// </summary>
        AnimSprite CurrentSprite { get; }

        /// <summary>
        /// Gets an animation that has been registered with a given key.
        /// </summary>
        /// <param name="key">Animation key.</param>
        /// <returns>AnimSprite</returns>
        AnimSprite GetAnimation(string key);

        /// <summary>
        /// Changes the currently playing animation.
        /// </summary>
        /// <param name="key">Key of animation that already been registered.</param>
        void ChangeAnimation(string key);

        /// <summary>
        /// Sets an animation as the next to be played.
        /// </summary>
        /// <param name="nextKey">Key of animation that already been registered.</param>
        /// <param name="forceChange">Replaces the current animation from the start.</param>
        void SetNextAnimation(string nextKey, bool forceChange = false);

        /// <summary>
        /// Sets a list of animations as the ones to be played, through first to last.
        /// </summary>
        /// <param name="nextKeys">Keys of animations that have already been registered.</param>
        /// <param name="forceChange">Replaces the current animation from the start.</param>
        void SetNextAnimation(IEnumerable<string> nextKeys, bool forceChange = false);
    }

}
