/*
 * Builds stage three of the heist. The constructor fills two ordered lists, one of tutorial states
 * and one of heist states, and the stage exposes them together with its name. Dispose has nothing
 * to release.
 */
using System.Collections.Generic;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Heist.States;
using HeistCore.Interfaces.Tutorial;
using HeistCore.Interfaces.Tutorial.PointHand;
using HeistCore.Interfaces.Tutorial.TapHand;
using HeistCore.States.Heist;
using Core.Interfaces.Heist;
using HF12.Stage3.States;
using HF12.Stage3.Tutorials;

namespace HF12.Stage3
{
    public class HF12Stage3 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        public HF12Stage3(HF12Model model)
        {
            Name = nameof(HF12Stage3);
            TutorialStates = new List<ITutorialState>
            {
                new TS12Stage3Transition(),
                new TS12Stage3LockerOpen(),
                new TS12Stage3Collect(),
                new TS12Stage3CashMeter(),
                new TS12Stage3Timer(),
                new TS12Stage3Easy()
            };
            States = new List<IHeistState>
            {
                new HS12Stage3Transition(),
                new HS12Stage3LockerOpen(),
                new HSCountDownStart($"{nameof(HF12Stage3)}CountDown"),
                new HS12Stage3LockerCollect()
            };
        }

        public void Dispose()
        {
        }
    }
}
