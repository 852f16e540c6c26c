/*
 * Carries the result of playing a heist: success flag, play data, updated credit, a skill-win
 * voucher ID and updated town and user progression, all fixed at construction.
 */
using Core.Data.Server.Town;
using Core.Data.Server.User;

namespace Core.Data.Server.Responses {
    public class PlayHeistResponse {
        public bool                        Success         { get; }
        public HeistPlayData               PlayData        { get; }
        public UserCreditData              CreditData      { get; }
        public string                     SkillWinVoucherID { get; }
        public TownProgressionData         TownProgression { get; }
        public UserProgressionData         UserProgression { get; }
        
        /// <summary>
        /// Yields a failed response with every other value null, so callers should check Success
        /// before reading the rest.
        /// </summary>
        public PlayHeistResponse() : this(false, null, null, null, null, null) { }
        
        public PlayHeistResponse
        (
            bool                 success, 
            HeistPlayData        playData, 
            UserCreditData       creditData,
            string              skillWinVoucher,
            TownProgressionData  townProgression,
            UserProgressionData  userProgression
        )
        {
            this.Success          = success;
            this.PlayData         = playData;
            this.CreditData       = creditData;
            // The skillWinVoucher argument becomes SkillWinVoucherID; null when absent.
            this.SkillWinVoucherID = skillWinVoucher;
            this.TownProgression  = townProgression;
            this.UserProgression  = userProgression;
        }
    }
}
