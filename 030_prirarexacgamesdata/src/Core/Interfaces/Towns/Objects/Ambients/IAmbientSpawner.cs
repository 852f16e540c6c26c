/*
 * Spawner whose SpawnAmbients returns a list of IAmbient objects.
 */
using System.Collections.Generic;

namespace Core.Interfaces.Towns.Objects.Ambients
{
    public interface IAmbientSpawner
    {
        List<IAmbient> SpawnAmbients();
    }
}
