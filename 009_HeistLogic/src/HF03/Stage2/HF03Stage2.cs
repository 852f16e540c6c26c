/*
 * Describes the second stage, named BankExploded: a countdown state followed by the coin-grabbing
 * play state. It also lists four tutorial states, in order from bag information through
 * interaction and TS03Easy to timer information. Dispose has nothing to release.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States.Heist;
using HF03.Stage2.States;
using HF03.Stage2.Tutorials;
using HF03.Stage1.Tutorials;

namespace HF03.Stage2
{
    public class HF03Stage2 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        public HF03Stage2()
        {
            Name = "BankExploded";
            States = new List<IHeistState>
            {
                new HSCountDownStart("HF03CountDown"),
                new HS03BankHeistGrabCoins(),
            };
            TutorialStates = new List<ITutorialState>
            {
                new TS03BankInformation(),
                new TS03BankInteraction(),
                new TS03Easy(),
                new TS03TimerInformation()
            };
        }

        public void Dispose()
        {

        }
    }
}
