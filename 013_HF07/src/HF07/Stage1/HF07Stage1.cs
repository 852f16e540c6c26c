/*
 * Defines stage one by giving it a name and building two ordered lists: the tutorial states, and
 * the heist states, which are a countdown followed by the door-smashing state.
 */
using HF07.Stage1.States;
using HF07.Stage1.Tutorials;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States.Heist;
using System.Collections.Generic;

namespace HF07.Stage1 {
    public class HF07Stage1 : IHeistStage {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }
        
        public HF07Stage1(HF07Model model) {
            Name = nameof(HF07Stage1);
            // The last tutorial entry turns off door smashing and switches the UI to the stage-two
            // tutorial configuration, so it is placed after the stage-one steps.
            TutorialStates = new List<ITutorialState> {
                new TS07InfoDamageMeter(),
                new TS07SmashDoors(),
                new TS07ShowDamageMax(),
                new TS07Easy("TS07Stage1Easy"),
                new TS07EnterStage2()
            };
            States = new List<IHeistState> {
               new HSCountDownStart("HF07Stage1CountDown"),
               new HS07SmashDoors()
            };
        }

        public void Dispose() {
            
        }
    }
}
