/*
 * Defines the first heist stage as two ordered state lists: the real-play sequence runs the intro
 * animation, a countdown and then the statue pickup, while the tutorial sequence has its own
 * intro, statue-grab and attempts steps.
 */
using System;
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States.Heist;
using HF09.Stage1.States;
using HF09.Stage1.Tutorials;

namespace HF09.Stage1
{
    public class HF09Stage1 : IHeistStage, IDisposable
    {
        public string Name { get; private set; }
        public List<IHeistState> States { get; private set; }
        public List<ITutorialState> TutorialStates { get; private set; }

        public HF09Stage1(HF09Model model)
        {
            Name = "HF09Stage1";

            // Entries run in list order; the countdown's name is built from the class name, giving
            // "HF09Stage1CountDown".
            States = new List<IHeistState>
            {
                new HF09RealPlayIntroAnimation(),
                new HSCountDownStart(nameof(HF09Stage1) + "CountDown"),
                new HS09PickupStatue()
            };

            TutorialStates = new List<ITutorialState>
            {
                new TS09TutorialIntroAnimation(),
                new TS09Stage1GrabStatue(),
                new TS09Stage1Attempts()
            };
        }

        public void Dispose()
        {

        }
    }
}
