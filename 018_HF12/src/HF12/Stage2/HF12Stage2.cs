/*
 * Builds stage two of the heist from a fixed tutorial sequence of five steps and a play sequence
 * of transition, countdown and safe crack. The model passed in is not read here.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF12.Stage2.States;
using HF12.Stage2.Tutorials;
using HeistCore.States.Heist;

namespace HF12.Stage2
{
    public class HF12Stage2 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }
        public HF12Stage2(HF12Model model)
        {
            Name = "HF12Stage2";
            TutorialStates = new List<ITutorialState>
            {
                new TS12Stage2Transition(),
                new TS12Stage2TurnDial(),
                new TS12Stage2HoldDial(),
                new TS12Stage2RealPlayDial(),
                new TS12Stage2FillToOpen()
            };

            States = new List<IHeistState>
            {
                new HS12Stage2Transition(),
                new HSCountDownStart("HF12Stage2CountDown"),
                new HS12Stage2SafeCrack()
            };
        }

        /// <summary>
        /// The stage holds no resources of its own, so Dispose has nothing to release.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
