/*
 * Pairs a bonus code with its voucher details; both default to null.
 */
namespace Core.Data.Server.Messages {
    public sealed class ServerBonusData {
        public string                     Code         { get; set; }
        public ServerBonusVoucherData     BonusVoucher { get; set; }
    }
}
