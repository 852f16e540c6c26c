namespace HF08.Stage2.Data
{
    /// <summary>Data for the tram heist.</summary>
    public static class TramHeistData
    {
        /// <summary>
        /// Tier reported by each tram collectible; LOW is the default value.
        /// </summary>
        public enum ValueTier
        {
            LOW,
            HIGH,
        }
    }
}
