/*
 * Holds promotion voucher fields: ID, a double multiplier, message, key count, package name and a
 * due date, all settable.
 */
using System;

namespace Core.Data.Server.Messages {
    public sealed class ServerPromotionVoucherData {
        public string   PromotionID { get; set; }
        public double   Multiplier  { get; set; }
        public string   Message     { get; set; }
        public long     Keys        { get; set; }
        public string   Package     { get; set; }
        public DateTime DueDate     { get; set; }
    }
}
