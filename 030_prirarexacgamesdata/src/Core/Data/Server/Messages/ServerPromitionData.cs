/*
 * Pairs a promotion code with its voucher details; both default to null.
 */
namespace Core.Data.Server.Messages {
    public sealed class ServerPromitionData {
        public string                     Code             { get; set; }
        public ServerPromotionVoucherData PromotionVoucher { get; set; }
    }
}
