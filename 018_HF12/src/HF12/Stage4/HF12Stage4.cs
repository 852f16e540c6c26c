/*
 * Builds the fourth stage's tutorial state list and its play sequence. The length of the play
 * sequence depends on the model's ram-attempt count, which is read once, at construction.
 */
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF12.Stage4.States;
using HF12.Stage4.Tutorials;
using HeistCore.States.Heist;
using System.Collections.Generic;

namespace HF12.Stage4
{
    public class HF12Stage4 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        public HF12Stage4(HF12Model model)
        {
            Name = nameof(HF12Stage4);

            TutorialStates = new List<ITutorialState>
            {
                new TS12Stage4Transition(),
                new TS12Stage4CopperInfo(),
                new TS12Stage4GetawayInfo(),
                new TS12Stage4ButtonInfo(),
                new TS12Stage4ButtonInteract(),
                new TS12Stage4Getaway(),
                new TS12Stage4Attempts(),
                new TS12Reset(),
            };

            // The fixed opening states come first, then the four-state attempt group once per ram,
            // then the end state. With TotalRamsToAttempt = 3 the list holds 3 + 12 + 1 = 16
            // states; with 0 it holds only the opening three and the end state.
            States = new List<IHeistState>
            {
                new HS12Stage4RealPlayStart(),
                new HS12Stage4Transition(),
                new HSCountDownStart(nameof(HF12Stage4) + "CountDown"),
            };

            for (var i = 0; i < model.TotalRamsToAttempt; i += 1)
            {
                States.Add(new HS12Stage4Interval());
                States.Add(new HS12Stage4RamAttempt());
                States.Add(new HS12Stage4Evaluate());
                States.Add(new HS12Stage4Reset());
            }

            States.Add(new HS12Stage4RealPlayEnd());
        }

        public void Dispose()
        {

        }
    }
}
