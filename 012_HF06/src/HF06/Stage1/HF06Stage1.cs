/*
 * Builds the single stage's state lists from the model. The tutorial list is sized by
 * TutorialBottles, and the play list is a countdown followed by the pub play state. Each list runs
 * in order.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF06.Stage1.States;
using HF06.Stage1.Tutorials.States;

namespace HF06.Stage1
{
    public class HF06Stage1 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }

        public List<ITutorialState> TutorialStates { get; set; }

        public HF06Stage1(HF06Model model)
        {
            Name = nameof(HF06Stage1);

            TutorialStates = new List<ITutorialState>
            {
	            new TS06InitialiseTutorial(),
                new TS06BonzoTutorialBottle(),
	            new TS06GrabBottleText(),
                new TS06BonzoPutInBoxText()
            };

            // Each tutorial bottle gets one TS06PutInBox with a bottle step before it. With
            // TutorialBottles = 2 the list is Initialise, Bottle, GrabText, PutInBoxText,
            // PutInBox, Bottle, PutInBox, Easy, TimerInformation.
            for (var i = 0; i < model.TutorialBottles; i++)
            {
	            TutorialStates.Add(new TS06PutInBox());

	            // The break stops an extra bottle step from following the last put-in-box step.
	            if(i == (model.TutorialBottles - 1)) break;

                TutorialStates.Add(new TS06BonzoTutorialBottle());
            }

			TutorialStates.Add(new TS06Easy());
			TutorialStates.Add(new TS06TimerInformation());

			States = new List<IHeistState>
            {
                new HeistCore.States.Heist.HSCountDownStart(nameof(HF06Stage1) + "CountDown"),
                new HSPubPlay(),
            };
        }

        public void Dispose()
        {
        }
    }
}
