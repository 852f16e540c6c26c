/*
 * Presents the spin result in timed steps. It waits one second, counts the winnings box up to the
 * model's total over one second, and holds for two seconds. Then it counts the box down to zero
 * while adding the same amount to the credit display over one second, holds two more seconds, and
 * hands over to GSWheelTransitionOut. The winnings box reports through a single listener callback,
 * so _OnCountupComplete is pointed at the next step before each count starts.
 */
using System;
using Core.Interfaces;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Resources;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Core.Interfaces.UI.CreditWheel;
using Kraken.Core.Events;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Core.Interfaces.UI.Services;
using static System.TimeSpan;

namespace CreditWheel.States
{
	public sealed class GSWheelAnimatingWin : BaseState, ICreditCountupListener
	{
		private const string CALLBACK_GROUP = "WheelAnimatingWin";

		private readonly IMediator _Mediator;

		private ICreditWheelScene _WheelScene;

		/// <summary>
		/// Retargeted before each SetValue call, so the shared OnCountupComplete callback runs the
		/// step that matches the count that just finished.
		/// </summary>
		private Action _OnCountupComplete;

		private long _Winnings;

		public GSWheelAnimatingWin( IMediator mediator ) : base( "GSWheelAnimatingWin" )
		{
			_Mediator = mediator;
		}

		protected override void OnEnter()
		{
			base.OnEnter();
			
			_Winnings = _Mediator.GetService<ICreditWheelService>().CurrentModel.TotalWon;
            _WheelScene = _Mediator.GetService<ICreditWheelService>().WheelScene;
            _WheelScene.WinningsBox.RegisterListener( this );
            // All timers share CALLBACK_GROUP, so the state's delays are grouped under one name.
            new TimedCallback( FromSeconds( 1 ), OnDelayComplete, CALLBACK_GROUP );
		}

		public void OnCountupComplete()
		{
            _OnCountupComplete();
		}

		private void OnDelayComplete()
		{
		    _OnCountupComplete = OnWinningsCountupComplete;
			_WheelScene.WinningsBox.SetValue( _Winnings, FromSeconds( 1 ) );
		}

		private void OnWinningsCountupComplete()
		{
			new TimedCallback( FromSeconds( 2 ), OnCountupCallbackComplete, CALLBACK_GROUP );
		}

		private void OnCountupCallbackComplete()
		{
		    var secondDuration = FromSeconds( 1 );
		    
            _OnCountupComplete = OnCountdownComplete;
            // The count-down and the credit increase both use secondDuration, so the box empties
            // while the balance rises.
            _WheelScene.WinningsBox.SetValue( 0, secondDuration, true );

            _Mediator.GetService<IGameUI>()
                .Get<ICreditComponent>()
                .AddCredit( _Winnings, secondDuration );
		}

		private void OnCountdownComplete()
		{
			new TimedCallback( FromSeconds( 2 ), OnCountdownCallbackComplete, CALLBACK_GROUP );
		}
		
		private void OnCountdownCallbackComplete()
		{
			EndState = true;
			SetNextGameState( new GSWheelTransitionOut( _Mediator ) );
		}

		protected override void OnExit()
		{
			base.OnExit();

            _WheelScene.WinningsBox.DeregisterListener( this );
			// Cleared with the listener removal so that a late count completion cannot run a step
			// after the state has ended.
			_OnCountupComplete = null;
		}
	}
}
