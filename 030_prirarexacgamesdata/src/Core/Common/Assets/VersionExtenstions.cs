namespace Core.Common.Assets
{
    using System;

    /// <summary>
    /// Defines extension methods for serialising and deserialising version numbers.
    /// </summary>
    public static class VersionExtensions
    {

        /// <summary>
        /// Serialises a version number as an integer.
        /// The serialised version has 3 decimal places for Major minor and build
        /// </summary>
        /// <param name="version">Version to serialise</param>
        /// <returns>Integer representation of the version.</returns>
        public static int SerialiseVersion(this Version version)
        {
            // Packs each part into three decimal digits, for example 1.2.3 becomes 1002003. An
            // unset Build (-1) is stored as 0. Minor and Build must stay below 1000, and Major
            // below 2148 to fit in an int.
            return (version.Major * 1000000) + (version.Minor * 1000) + Math.Max(version.Build, 0);
        }

        /// <summary>
        /// Deserialise an int into a version number.
        /// </summary>
        /// <param name="serialisedVersion">Int version</param>
        /// <returns>Version</returns>
        /// <remarks>
        /// This is designed to go alongside <see cref="SerialiseVersion"/>.
        /// </remarks>
        public static Version DeserialiseVersion(this int serialisedVersion)
        {
            // This reverses SerialiseVersion, for example 1002003 gives 1.2.3. A build stored as 0
            // comes back as 0, not as unset.
            int build = serialisedVersion % 1000;
            int minor = (serialisedVersion / 1000) % 1000;
            int major = (serialisedVersion / 1000000) % 1000;
            return new Version(major, minor, build);
        }
    }
}
