namespace Core.Data.Server.Slot {
    /// <summary>
    /// Slot URL response
    /// </summary>
    public class SlotGameURLResponse {
        /// <summary>
        /// True if the request for game URL from nrgs was successful 
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// The URL to load and override the loaded URL
        /// </summary>
        public string GameURL { get; set; }
    }
}
