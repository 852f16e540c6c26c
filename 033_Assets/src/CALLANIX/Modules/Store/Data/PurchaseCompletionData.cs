/*
 * Plain holder for one completed purchase's product id, prices, currency and token; ToString
 * prints all five on one pipe-separated line.
 */
namespace CALLANIX.Modules.Store.Data
{
    public class PurchaseCompletionData
    {
        public string ProductId { get; set; }

        public string LocalisedPrice { get; set; }

        public string CurrencyCode { get; set; }

        public long MicroPrice { get; set; }

        public string PurchaseToken { get; set; }

        public override string ToString()
        {
            return
                $"Product ID: {ProductId} | LocalisedPrice: {LocalisedPrice} | CurrencyCode: {CurrencyCode} | MicroPrice: {MicroPrice} | PurchaseToken: {PurchaseToken}";
        }
    }
}
