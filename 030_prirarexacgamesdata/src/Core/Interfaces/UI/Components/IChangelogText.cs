/*
 * Text element that receives a version number string.
 */
namespace Core.Interfaces.UI.Components
{
    public interface IChangelogText
    {
        void SetVersionNumber(string versionNumber);
    }
}
