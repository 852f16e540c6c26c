/*
 * Bundles the first HF03 heist stage under the name HF03Stage1: a countdown state followed by the
 * plunger state as its play states, plus three tutorial states that give plunger information, walk
 * through the plunger interaction and show a closing message. Dispose releases nothing.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States.Heist;
using HF03.Stage1.States;
using HF03.Stage1.Tutorials;

namespace HF03.Stage1
{
    public class HF03Stage1 : IHeistStage
    {
        public HF03Stage1()
        {
            Name = "HF03Stage1";
            States = new List<IHeistState>
            {
                new HSCountDownStart("HF03CountDown"),
                new HSHF03Plunger()
            };

            TutorialStates = new List<ITutorialState>
            {
                new TS03PlungerInformation(),
                new TS03PlungerInteraction(),
                new TS03Easy()
            };
        }


        public void Dispose()
        {
        }

        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }
    }
}
