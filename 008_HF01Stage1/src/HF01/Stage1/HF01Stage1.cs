/*
 * Builds the HF01 stage: a fixed list of tutorial states and a list of play states whose length
 * depends on the model's attempt count, all set up at construction.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States.Heist;
using HF01.Stage1.States;
using HF01.Stage1.Tutorials;

namespace HF01.Stage1
{
    public class HF01Stage1 : IHeistStage
    {
        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        public HF01Stage1(HF01Model model)
        {
            // Setup Name.
            Name = "HF01Stage1";

            TutorialStates = new List<ITutorialState>
            {
                new TS01Information(),
                new TS01ShowAndRecord(),
                new TS01Easy(),
                new TS01AttemptInformation()
            };

            // Play runs in list order: countdown, play start, the per-attempt groups, then play
            // end.
            States = new List<IHeistState>
            {
                new HSCountDownStart("HF01Stage1CountDown"),
                new HF01RealPlayStart()
            };

            // One show, record and evaluate per attempt.
            for (int attempt = 0; attempt < model.MaxAttempts; attempt++)
            {
                // With MaxAttempts of 5 this adds 15 states, giving 18 in total; zero attempts
                // leaves only the three fixed states.
                States.Add(new HF01ParcelShow());
                States.Add(new HF01ParcelRecord());
                States.Add(new HF01ParcelEvaluate());
            }

            States.Add(new HF01RealPlayEnd());
        }

        public void Dispose()
        {
        }
    }
}
