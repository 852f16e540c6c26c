/*
 * Assembles the first HF12 stage from two lists. The tutorial list holds the collect, cash-meter
 * and easy-to-use tutorial states. The play list holds the intro state that sets up the cash meter
 * and timer, a countdown named "HF12Stage1CountDown", and the office collect round.
 */
#region

using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF12.Stage1.States;
using HF12.Stage1.Tutorials;
using HeistCore.States.Heist;

#endregion

namespace HF12.Stage1
{
    public class HF12Stage1 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        public HF12Stage1(HF12Model model)
        {
            Name = "HF12Stage1";
            TutorialStates = new List<ITutorialState>
            {
                new TS12Stage1Collect(),
                new TS12Stage1CashMeter(),
                new TS12Stage1Easy(),
            };

            // Entries are listed in sequence: set up the meter and timer, count down, then
            // collect.
            States = new List<IHeistState>
            {
                new HF12RealPlayStart(),
                new HSCountDownStart("HF12Stage1CountDown"),
                new HS12Stage1OfficeCollect(),
            };
        }

        public void Dispose()
        {
        }
    }
}
