using System.Reflection;

namespace Kraken.Core.SlotTemplate.Constants
{
    public class Version
    {
        public static string GetVersion
        {
            get
            {
                var assemblyName = new AssemblyName(typeof(GameConstants).Assembly.FullName);
                return $"{assemblyName.Version.Major}.{assemblyName.Version.Minor}.{assemblyName.Version.Build}";
            }
        }
    }
}
