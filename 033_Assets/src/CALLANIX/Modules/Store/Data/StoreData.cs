/*
 * Describes one store item: its amount, multiplier, product id and whether it is a credit or a
 * plane item, all set by the constructor.
 */
using System;

namespace CALLANIX.Modules.Store.Data
{
    public class StoreData
    {

        public enum ItemType { CREDIT, PLANE }

        public long Amount;

        public int Multiplier;

        public string ProductId;
        public ItemType Type;

        public StoreData(int multiplier, long amount, string productId, ItemType type)
        {
            Multiplier = multiplier;
            Amount = amount;
            ProductId = productId;
            Type = type;
        }
    }
}
