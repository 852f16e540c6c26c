/*
 * Wraps the voucher details of a claimed bonus.
 */
namespace Core.Data.Server.Messages {
    public sealed class BonusClaimedData {
        public ServerBonusVoucherData BonusVoucher { get; set; }
    }
}
