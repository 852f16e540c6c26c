/*
 * Builds the heist's second stage as two ordered state lists. The play path runs a countdown, the
 * lift-off state, then a transition that also refills the attempts bar. The tutorial path runs
 * five tutorial steps and then the same transition without touching attempts.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF09.Stage2.States;
using HF09.Stage2.Tutorials;
using HeistCore.States.Heist;
using Kraken.Core.Assets.PackageData;

namespace HF09.Stage2
{
    public class HF09Stage2 : IHeistStage
    {
        public string Name { get; private set; }
        public List<IHeistState> States { get; private set; }
        public List<ITutorialState> TutorialStates { get; private set; }

        /// <summary>
        /// The model argument is not read here. Each list creates fresh state instances.
        /// </summary>
        public HF09Stage2(HF09Model model)
        {
            Name = "HF09Stage2";

            States = new List<IHeistState>
            {
                new HSCountDownStart("HF09Stage2CountDown"),
                new HF09LiftOff(),
                new Stage2TransitionOut(true)
            };

            TutorialStates = new List<ITutorialState>()
            {
                new TS09Stage2PowerMeter(),
                new TS09Stage2TapHelicopter(),
                new TS09Stage2PowerMax(),
                new TS09Stage2RadarTimer(),
                new TS09Stage2EasyHelicopter(),
                new Stage2TransitionOut(false),
            };
        }

        /// <summary>
        /// Holds no resources of its own, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
