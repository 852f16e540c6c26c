/*
 * Looks up objects in a scene by type, then by name or by predicate.
 */
using System.Linq;
using Kraken.Core.Layout;

namespace Core.Common.Helper
{
    public static class SceneExtensions
    {
        public static T Get<T>(this Scene scene, string name)
        {
            // A null name matches every object; with no match the result is default(T).
            return scene.GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().Where(s => name == null || s.Name.Equals(name)).OfType<T>().FirstOrDefault();
        }

        public static T Get<T>(this Scene scene, System.Func<T, bool> predicate = null)
        {
            // Unlike the name lookup, First throws when no object matches.
            return scene.GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<T>().First(s => predicate == null || predicate(s));
        }

        public static T[] GetAll<T>(this Scene scene, System.Func<T, bool> predicate = null)
        {
            return scene.GetObjectsFromScene<Kraken.Core.GameLogic.GameObject>().OfType<T>().Where(s => predicate == null || predicate(s)).ToArray();
        }
    }
}
