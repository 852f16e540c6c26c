/*
 * Callbacks a till sends when it is hit, broken, collected from, and completed.
 */
namespace HF04.Stage1.Interfaces
{
    public interface ITillListener
    {
        void Hit(ITill till);

        void Break(ITill till);

        void Collect(OpenTK.Vector2 position);

        void Complete();
    }
}
