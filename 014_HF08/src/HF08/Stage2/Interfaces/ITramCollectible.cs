namespace HF08.Stage2.Interfaces
{
    using Core.Interfaces.Core;
    using Core.Interfaces.Interaction;
    using HF08.Stage2.Data;
    using Kraken.Core.Interfaces;
    using OpenTK;

    /// <summary>An interface for collectables on the tram.</summary>
    public interface ITramCollectible : IHitbox, INameable, IVisible, INotifier<ITramCollectibleListener>, IResettable
    {
        /// <summary>Gets whether the collectable is active.</summary>
        bool Active { get; set; }

        /// <summary>Gets whether the collectable has been collected.</summary>
        bool IsCollected { get; }

        /// <summary>Gets the center point of the collectable for particles.</summary>
        Vector2 Position { get; }

        /// <summary>Gets the value tier of the collectable.</summary>
        TramHeistData.ValueTier Tier { get; }

        /// <summary>Sets the minimum size of the hitbox.</summary>
        /// <param name="minSize">The minimum size.</param>
        void SetMinHitboxSize(Vector2 minSize);
    }
}
