/*
 * Contract for a music player that advances tracks or stops.
 */
namespace HF12.Stage1.Interfaces
{
    public interface IMusicCollection
    {
        void PlayNext();
        void StopMusic();
    }
}
