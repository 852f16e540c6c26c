/*
 * Wraps a single read-only flag for a high roller confirmation.
 */
namespace Core.Data.Server.HighRoller{
    public class ConfirmHighRollerData{
        public bool HighRoller{ get; }

        public ConfirmHighRollerData(bool highroller){
            HighRoller = highroller;
        }
    }
}
