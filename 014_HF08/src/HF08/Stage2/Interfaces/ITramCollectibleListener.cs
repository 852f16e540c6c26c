namespace HF08.Stage2.Interfaces
{
    /// <summary>An interface for tram collectible listeners.</summary>
    public interface ITramCollectibleListener
    {
        /// <summary>Called when a tram collectible is collected.</summary>
        /// <param name="col">The collectible.</param>
        void OnLootCollected(ITramCollectible col);
    }
}
