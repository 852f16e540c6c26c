/*
 * Defines the tram's second stage: the tutorial run plays the transition, collect, cash meter and
 * timer lessons in list order, while real play runs the transition, a countdown and then the
 * interior collection.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States;
using HeistCore.States.Heist;
using HF08.Stage2.States;
using HF08.Stage2.Tutorials;

namespace HF08.Stage2
{
    public class HF08Stage2 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        public HF08Stage2(HF08Model model)
        {
            Name = "HF08Stage2";

            TutorialStates = new List<ITutorialState>
            {
                new TS08Transition(),
                new TS08Collect(),
                new TS08CashMeter(),
                new TS08Timer(),
            };

            // Real-play order: the countdown runs only after the transition into the interior
            // scene.
            States = new List<IHeistState>
            {
                new HS08Transition(),
                new HSCountDownStart("HF08Stage2CountDown"),
                new HS08InteriorCollection(),
            };
        }

        public void Dispose()
        {
            
        }
    }
}
