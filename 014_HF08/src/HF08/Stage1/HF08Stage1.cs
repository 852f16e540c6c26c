/*
 * Assembles the first heist stage. The constructor names it after its class and fills two ordered
 * lists: five tutorial states and three play states, which the stage exposes through IHeistStage.
 * Disposing it releases nothing.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF08.Stage1.States;
using HF08.Stage1.Tutorials;
using HeistCore.States.Heist;

namespace HF08.Stage1
{
    public class HF08Stage1 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        #region CONSTRUCTOR

        public HF08Stage1(HF08Model model)
        {
            Name = nameof(HF08Stage1);

            TutorialStates = new List<ITutorialState>
            {
                new TS08PrepareCollectibles(),
                new TS08BreakWheel(),
                new TS08Easy(),
                new TS08Damage(),
                new TS08AnyOrder(),
            };

            // The countdown state gets a derived name: the stage name plus "CountDown", which
            // gives "HF08Stage1CountDown".
            States = new List<IHeistState>
            {
                new HF08RealPlayStart(),
                new HSCountDownStart(nameof(HF08Stage1) + "CountDown"),
                new HS08BreakWheels()
            };
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
