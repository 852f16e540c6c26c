/*
 * Defines the single jewellers stage: a countdown followed by the smash state for real play, and
 * an ordered list of tutorial states. The tutorial list order matters, since later states rely on
 * what earlier ones set up.
 */
using System.Collections.Generic;

using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;

using HeistCore.States.Heist;

using HF02.Stage1.Tutorials;

namespace HF02.Stage1
{
    #region HF02Stage1

    public class HF02Stage1 : IHeistStage
    {
        #region Public Members

        public string Name { get; set; }
        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        #endregion

        #region Constructors

        public HF02Stage1(HF02Model model)
        {
            Name = "Jewelers";
            States = new List<IHeistState>
            {
                new HSCountDownStart("HF02Stage1CountDown"),
                new Stage1.States.HS02JewellerSmash(),
            };
            // Runs in list order: glass smashing comes before jewel collecting because the collect
            // states read the compartment the smash state stored on the tutorial scene.
            TutorialStates = new List<ITutorialState>()
            {
                new TS02GlassSmashInformation(),
                new TS02GlassSmashInteraction(),
                new TS02Easy(),
                new TS02JewelCollectInformation(),
                new TS02JewelCollectInteraction(),
                new TS02CanSmashAnywhere(),
                new TS02TimerInformation(),
            };
        }

        #endregion

        /// <summary>
        /// The stage holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    #endregion
}
