/*
 * Declares BoundaryGlint as an empty class with no members.
 */
namespace Core.Common.Objects.Animations
{
    public class BoundaryGlint
    {
    }
}
