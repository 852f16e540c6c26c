/*
 * A settings state started with a mediator, signalling completion through OnCompleted.
 */
using System;

namespace Core.Interfaces.UI.States
{
	public interface ISettingsState 
	{
		bool IsComplete
		{
			get;
		}

		 Action<ISettingsState> OnCompleted { get; set; }

		void Start(IMediator mediator);
		void Stop ();
	}
}
