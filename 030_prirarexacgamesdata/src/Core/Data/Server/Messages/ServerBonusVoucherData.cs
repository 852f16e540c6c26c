/*
 * Holds bonus voucher fields: town, ID, cash and key amounts as 64-bit integers, a wheel flag and
 * message text.
 */
namespace Core.Data.Server.Messages {
    public sealed class ServerBonusVoucherData {
        public string Town     { get; set; }
        public string BonusID  { get; set; }
        public long   CashBonus{ get; set; }
        public long   KeyBonus { get; set; }
        public bool   Wheel    { get; set; }
        public string Message  { get; set; }
    }
}
