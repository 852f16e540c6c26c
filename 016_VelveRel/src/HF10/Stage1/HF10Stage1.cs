/*
 * Sets up the heist's only stage under a fixed name. It builds the ordered list of tutorial
 * states, which runs from waiting for the shopkeeper to leave through to the reset. It also builds
 * the list of real-play states: an opening state, a countdown and the shop collection state. The
 * model passed in is accepted but not stored.
 */
using System.Collections.Generic;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HF10.Stage1.States;
using HF10.Stage1.Tutorials;
using HeistCore.States.Heist;

namespace HF10.Stage1
{
    public class HF10Stage1
        : IHeistStage
    {
        public string Name { get; set; }

        public List<IHeistState> States { get; set; }
        public List<ITutorialState> TutorialStates { get; set; }

        public HF10Stage1(HF10Model model)
        {
            Name = "HF10Stage1";

            // The tutorial steps are kept in a list, so the order written here is kept.
            TutorialStates = new List<ITutorialState>()
            {
                new TS10WaitTilLeaves(),
                new TS10ShopKeeperLeft(),
                new TS10TapCollectClothes(),
                new TS10CashMeter(),
                new TS10DontGetCaught(), 
                new TS10Easy(),
                new TS10Timer(),
                new TS10Reset()
            };

            // Real play runs the opening state, then the countdown under its named configuration,
            // then the collection state.
            States = new List<IHeistState>()
            {
                new HS10RealPlayStart(),
                new HSCountDownStart("HF10Stage1CountDown"),
                new HS10ShopCollectionState()
            };
        }

        /// <summary>
        /// Nothing to release; the states are only held in lists.
        /// </summary>
        public void Dispose(){}
    }
}
