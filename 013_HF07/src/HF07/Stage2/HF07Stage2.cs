/*
 * Builds the second heist stage, the desk stage. Its tutorial list runs the intro text, then the
 * guided desk smash, then the shared easy and timer steps, then the reset. Its play list holds a
 * countdown followed by the smash-and-grab state. The model argument is accepted but not read.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States;
using HeistCore.States.Heist;
using HF07.Stage2.States;
using HF07.Stage2.Tutorials;
using HF07.Stage1.Tutorials;

namespace HF07.Stage2
{
    public class HF07Stage2 : IHeistStage
    {
        public string Name { get; set; }

        public List<IHeistState> States { get; set; }

        public List<ITutorialState> TutorialStates { get; set; }

        public HF07Stage2(HF07Model model)
        {
            Name = nameof(HF07Stage2);

            this.TutorialStates = new List<ITutorialState>()
            {
                new TS07SmashTheDeskText(),
                new TS07SmashAndLootDesk(),
                new TS07Easy("TS07Stage2"),
                new TS07AgainstTimer (),
                new TS07Reset (),
            };

            this.States = new List<IHeistState>
            {
              new HSCountDownStart (nameof(HF07Stage2)+ "CountDown"),
              new HS07SmashAndGrab (),

            };
        }

        public void Dispose()
        {
            
        }
    }
}
