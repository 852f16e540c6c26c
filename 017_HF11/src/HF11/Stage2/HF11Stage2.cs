/*
 * Describes stage 2 as data: four tutorial states and two play states, a countdown followed by the
 * gear change state. The model parameter is neither stored nor used, and Dispose has nothing to
 * release.
 */
namespace HF11.Stage2
{
    using System.Collections.Generic;
    using Core.Interfaces.Heist;
    using Core.Interfaces.Heist.States;
    using HeistCore.States.Heist;
    using HF11.Stage2.States;
    using HF11.Stage2.Tutorial;

    public class HF11Stage2 : IHeistStage
    {
        public string Name { get; set; }

        public List<IHeistState> States { get; set; }

        public List<ITutorialState> TutorialStates { get; set; }

        public HF11Stage2(HF11Model model)
        {
            this.Name = "HF11Stage2";

            this.TutorialStates = new List<ITutorialState>
            {
                new TS11TapAccelerator(),
                new TS11AgainstTimer(),
                new TS11CashLoss(),
                new TS11ResetAll()
            };

            this.States = new List<IHeistState>
            {
                new HSCountDownStart("HF11Stage2CountDown"),
                new HS11GearChange()
            };
        }

        public void Dispose()
        {
        }
    }
}
