namespace Core.Common.Attributes.Heist
{
    using System;

    /// <summary>
    /// Attribute placed to tag classes to a specified town ID and heist ID
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ScenarioAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the ID of the town this heist is associated with
        /// </summary>
        public string TownID { get; set; }

        /// <summary>
        /// Gets or sets the Name of the town this heist is associated with
        /// </summary>
        public string TownName { get; set; }

        /// <summary>
        /// Gets or sets the ID of the current heist
        /// </summary>
        public string HeistID { get; set; }

        /// <summary>
        /// Gets or sets the Name of the current heist
        /// </summary>
        public string HeistName { get; set; }

        /// <summary>
        /// Gets or sets the data to load for the stage
        /// </summary>
        public string[] LoadData { get; set; }

        /// <summary>
        /// Initializes a new empty instance of the class. Used
        /// for attribute filtering
        /// </summary>
        public ScenarioAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="townID">The ID of the town to associate this heist with</param>
        /// <param name="townName">The name of the town to associate this heist with</param>
        /// <param name="heistID">The ID of this heist</param>
        /// <param name="heistName">The name of this heist</param>
        /// <param name="loadData">The data to load for the stage</param>
        public ScenarioAttribute(string townID, string townName, string heistID, string heistName, params string[] loadData)
        {
            // Values are stored without any checks, so null or repeated town and heist IDs pass
            // through unchanged.
            TownID = townID;
            TownName = townName;
            HeistID = heistID;
            HeistName = heistName;
            // When no load entries are given, params makes LoadData an empty array rather than
            // null. Readers still need a null check, since the parameterless constructor leaves it
            // null and an explicit null argument is stored as is.
            LoadData = loadData;
        }
    }
}
