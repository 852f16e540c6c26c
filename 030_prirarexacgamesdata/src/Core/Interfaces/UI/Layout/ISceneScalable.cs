/*
 * Anything that takes a single float scale from the scene.
 */
namespace Core.Interfaces.UI.Layout
{
    public interface ISceneScalable
    {
        void ApplyScale(float scale);
    }
}
