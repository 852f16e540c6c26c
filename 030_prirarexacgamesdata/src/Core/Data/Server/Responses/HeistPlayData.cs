/*
 * Holds a heist play's maximum win as a 64-bit amount and its model data as a string, both fixed
 * at construction.
 */
namespace Core.Data.Server.Responses {
    public class HeistPlayData {
        public long  MaxWin    { get; }
        public string ModelData { get; }
        
        
        public HeistPlayData(long maxWin, string modelData)
        {
            this.MaxWin    = maxWin;
            this.ModelData = modelData;
        }
    }
}
