/*
 * Builds the heist's single stage. It runs four tutorial states in order, then a countdown and a
 * real-play start, then one show, record and evaluate triple per allowed attempt, and finally a
 * real-play end state.
 */
using Core.Data.Server.Responses;
using Core.Interfaces.Heist;
using Core.Interfaces.Heist.States;
using HeistCore.States.Heist;
using HF05.Stage1.States;
using HF05.Stage1.Tutorials;

namespace HF05.Stage1
{
	public class HF05Stage1 : IHeistStage
	{
		public string Name { get; set; }

		public System.Collections.Generic.List<IHeistState> States { get; set; }

		public System.Collections.Generic.List<ITutorialState> TutorialStates { get; set; }

		public HF05Stage1(HF05.HF05Model model)
		{
			Name = "HF05Stage1";

			TutorialStates = new System.Collections.Generic.List<ITutorialState>
			{
				new TS05Information(),
				new TS05ShowAndRecord(),
				new TS05Easy(),
				new TS05AttemptInformation(),
			};

			States = new System.Collections.Generic.List<IHeistState>
			{
				new HSCountDownStart("HF05Stage1CountDown"),
				new HS05RealPlayStart(),
			};

			// With MaxAttempts of 5, this adds 15 states, for 18 in total.
			for (var i = 0; i < model.MaxAttempts; i++)
			{
				States.Add(new HS05LockerShow());
				States.Add(new HS05LockerRecord());
				States.Add(new HS05LockerEvaluate());
			}

			States.Add(new HS05RealPlayEnd());
		}

		public void Dispose()
		{}
	}
}
