/*
 * Contract for a credit wheel service: it takes a mediator, is initialised, receives free-credit
 * timer and user progression data, starts the wheel, and reports completion through a callback and
 * the IsComplete flag.
 */
using System;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.User;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.CreditWheel.Components;

namespace Core.Interfaces.UI.Services
{
	public interface ICreditWheelService
	{
		bool                      IsComplete          { get; }
		/// <summary>
		/// The callback is passed the service itself, so a handler can read CurrentModel or
		/// WheelScene.
		/// </summary>
		Action<ICreditWheelService> OnCreditWheelComplete { get; set; }
		ICreditWheelModel         CurrentModel        { get; }
		ICreditWheelScene         WheelScene          { get; }

		/// <summary>
		/// You need to set the mediator before calling Initialise
		/// </summary>
		void SetMediator(IMediator mediator);
		void Initialise           ();
		
		void UpdateFreeCreditTimer(FreeCreditTimerData data);
		void UpdateUserProgression(UserProgressionData data);

		void StartWheel   ();
		void OnWheelComplete();


	}
}
