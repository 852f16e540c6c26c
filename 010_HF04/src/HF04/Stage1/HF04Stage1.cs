using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF04.Stage1.States;
using HF04.Stage1.Tutorials;
using HeistCore.States.Heist;

namespace HF04.Stage1
{
    /// <summary>
    /// Responsible for managing everything for Stage 1
    ///     - Population of states 
    /// </summary>
    public class HF04Stage1 : IHeistStage
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the states.
        /// </summary>
        /// <value>The states.</value>
        public List<IHeistState> States { get; set; }

        /// <summary>
        /// Gets or sets the tutorial states.
        /// </summary>
        /// <value>The tutorial states.</value>
        public List<ITutorialState> TutorialStates { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HF04Stage1"/> class.
        /// </summary>
        public HF04Stage1(HF04Model model)
        {
            // The stage name is fixed here and does not depend on the model passed in.
            Name = "HF04Stage1";
            // One instance of each tutorial state is created for the lifetime of this stage.
            TutorialStates = new List<ITutorialState>
            {
                new TS04SmashDoor(),
                new TS04SmashDoorEasy(),
                new TS04CollectCoins(),
                new TS04CollectCoinsEasy(),
                new TS04AnyOrder(),
                new TS04Timer(),
                new TS04Reset()
            };

            // The list holds the countdown state first, followed by the till smash state.
            States = new List<IHeistState>
            {
                new HSCountDownStart("HF04Stage1CountDown"),
                new HF04TillSmash()
            };
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
        }
    }
}
