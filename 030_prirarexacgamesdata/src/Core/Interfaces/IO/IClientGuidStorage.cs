/*
 * Loads and saves the client GUID as a string, and exposes a data manager id.
 */
namespace Core.Interfaces.IO
{
    public interface IClientGuidStorage
    {
        string DataManagerId { get; }
        string Load();
        void Save(string guid);
    }
}
