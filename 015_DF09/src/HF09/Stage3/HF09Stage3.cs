/*
 * Defines stage 3 as a countdown state followed by the statue-drop state. Its tutorial states are
 * a statue-drop practice, an explanation of the attempt limit and a reset that returns the scenes
 * to their start for real play. Dispose holds no cleanup.
 */
using System.Collections.Generic;

using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;

using HF09.Stage3.States;
using HF09.Stage3.Tutorials;

using HeistCore.States.Heist;

namespace HF09.Stage3
{
    public class HF09Stage3 : IHeistStage
    {
        public string Name { get; private set; }

        public List<IHeistState> States { get; private set; }
        public List<ITutorialState> TutorialStates { get; private set; }

        public HF09Stage3(HF09Model model)
        {
            Name = "HF09Stage3";


            States = new List<IHeistState>
            {
                new HSCountDownStart("HF09Stage3CountDown"),
                new HS09Stage3DropStatue(),
            };

            TutorialStates = new List<ITutorialState>
            {
                new TS09Stage3DropStatue(),
                new TS09Stage3Attempts(),
                new TS09Reset()
            };
        }

        public void Dispose()
        {

        }
    }
}
