/*
 * Builds the first HF11 heist stage: its name, an ordered list of tutorial states and an ordered
 * list of play states. The tutorial list goes from the wheel-tap lesson, through the progress
 * meter, the fit-all-wheels prompt and the easy message, to the transition out. The play list
 * opens with a countdown.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF11.Stage1.Tutorial;
using HeistCore.States.Heist;

namespace HF11.Stage1
{
    public class HF11Stage1 : IHeistStage
    {
        #region Constructor

        public HF11Stage1(HF11Model model)
        {
            Name = "HF11Stage1";

            TutorialStates = new List<ITutorialState>
            {
                new TS11TextWheelsOn(),
                new TS11ProgressMeterPoint(),
                new TS11Stage1RealPlayWheels(),
                new TS11Easy(),
                new TS11Stage1TransitionOut(),
            };

            // Name is set above because the countdown's name is built from it, giving
            // "HF11Stage1CountDown" with the current value.
            States = new List<IHeistState>
            {
                new HSCountDownStart(Name + "CountDown"),
                new HF11.Stage1.States.HS11F1Wheels(),
                new HF11.Stage1.States.HS11Stage1TransitionOut()
            };
        }

        #endregion

        #region IHeistStage

        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }
        public void Dispose()
        { }

        #endregion
    }
}
