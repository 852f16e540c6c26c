/*
 * Describes store contents as a list of elements, each with a type, a product id, popular and sale
 * flags, a sale percentage and a value.
 */
using System.Collections.Generic;
using Core.Data.Server.Enums;

namespace Core.Data.Server.Store {
    public class StoreServerData{
        public List<StoreElementData> ElementData{ get; }

        public StoreServerData(List<StoreElementData> elementData){
            ElementData = elementData;
        }
    }

    /// <summary>
    /// A value type with get-only properties, so an element cannot change after construction, and
    /// reading one from the list returns a copy.
    /// </summary>
    public struct StoreElementData{
        public StoreElementType ElementType{ get; }
        
        public string ProductId{ get; }
        
        public bool Popular{ get; }
        public bool Sale{ get; }
        public double SalePercentage{ get; }
        public long Value{ get; }

        public StoreElementData(StoreElementType type, string productId, bool popular, bool sale, double salePercentage, long value){
            ElementType = type;
            ProductId = productId;
            Popular = popular;
            Sale = sale;
            SalePercentage = salePercentage;
            Value = value;
        }
    }
}
