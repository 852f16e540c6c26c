using Core.Interfaces.Core;
using Core.Interfaces.Interaction;
using Kraken.Core.Interfaces;
using OpenTK;

namespace HF06.Stage1.Interfaces.Bottle
{
    /// <summary>
    /// Interface for a bottle that lies on a shelf and can be dropped into the CrateDisplay
    /// </summary>
    public interface IBottle : INotifier<IBottleListener>, System.IDisposable, IResettable, IHitbox
    {

        /// <summary>
        /// Returns true if the user is dragging the bottle.
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// Returns true if the bottle is highlighted.
        /// </summary>
        bool Highlighted { get; }

        /// <summary>
        /// The id of the bottle.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// The drawing order of the bottle.
        /// </summary>
        int Z { get; set; }

        /// <summary>
        /// Returns true if the bottle is visible.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// The position of the bottle.
        /// </summary>
        Vector2 Position { get; set; }

        /// <summary>
        /// Duration of the red glow in seconds.
        /// </summary>
        float FailGlowSeconds { get; set; }

        /// <summary>
        /// Green (true) or red (false) glow
        /// </summary>
        /// <param name="success"></param>
        void Glow(bool success);

        /// <summary>
        /// Removes the glow.
        /// </summary>
        void RemoveGlow();

        /// <summary>
        /// Schnappt sich eine Flasche
        /// </summary>
        /// <param name="mousePosition">The mouse position.</param>
        /// <param name="mouseId">The mouse Id.</param>
        void PickUp(Vector2 mousePosition, int mouseId);

        /// <summary>
        /// Collects a dropped bottle and lets it disappear as if nothing ever happened to it.
        /// </summary>
        void Collect();

        /// <summary>
        /// Drops the bottle back to the shelf at its original position
        /// </summary>
        void Drop();
    }

    /// <summary>
    /// Interface for an IBottle-Listener
    /// </summary>
    public interface IBottleListener
    {
        /// <summary>
        /// A bottle was selected.
        /// </summary>
        /// <param name="bottle"></param>
        void BottleSelected(IBottle bottle);

        /// <summary>
        /// A bottle was moved.
        /// </summary>
        /// <param name="bottle"></param>
        void BottleMoved(IBottle bottle);

        /// <summary>
        /// A bottle was dropped.
        /// </summary>
        /// <param name="bottle"></param>
        void BottleDropped(IBottle bottle);

        /// <summary>
        /// A bottle was smashed.
        /// </summary>
        /// <param name="bottle"></param>
        void BottleSmashed(IBottle bottle);
    }
}
