/*
 * Gathers three asynchronous server results before the wheel can be shown: wheel data, user
 * progression and free-credit timers. A flag records each arrival. SetNextSegments chooses the
 * super or standard segments once all three are present. ConfigureWheel then pushes the segments
 * to the scene and the progress to the bonus component. StartWheel fetches fresh wheel data,
 * builds a model and starts the GSWheelTransitionIn state chain. The chain ends in
 * OnWheelComplete, which resets the run flags and fires a one-shot callback. Update recomputes
 * availability from the stored next-available time on every call and refreshes the countdown.
 */
using System;
using Core.Interfaces;
using Core.Common.Helper;
using Core.Data.Server.Enums;
using Core.Data.Server.Responses;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Core.GameEvents;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Core.Listeners;
using Core.Interfaces.Server;
using Core.Interfaces.Slots;
using Core.Interfaces.UI;
using Core.Interfaces.UI.Components;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Core.Data.GameEvents;
using Core.Data.Server.FreeCredit;
using Core.Data.Server.User;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Listeners;
using System.Collections.Generic;
using Core.Interfaces.UI.Services;
using Kraken.Core.Language;
using Kraken.Core.Input;
using Core.Interfaces.Slots.Messengers;
using Kraken.Core.GameLogic.States;

namespace CreditWheel
{
	public sealed class CreditWheelService : IUpdateable, ICreditWheelService, IHighlightListener
	{
		private IMediator _Mediator;

		public bool IsComplete { get; private set; }
		public Action<ICreditWheelService> OnCreditWheelComplete { get; set; }

		public ICreditWheelModel CurrentModel { get; private set; }
		public ICreditWheelScene WheelScene { get; private set; }

		private DateTime _NextFreeCreditAvailable;
		private bool _CreditAvailable;

		/// <summary>
		/// This is false between a timer request and its reply, and SetNextSegments does nothing
		/// while it is false.
		/// </summary>
		private bool _TimerDataReceived;

		private WheelData _WheelData;
		
		/// <summary>
		/// True from an accepted StartWheel until OnWheelComplete. While it is set, incoming
		/// progression and timer data are stored but do not reconfigure the wheel.
		/// </summary>
		private bool _Animating;
		private bool _WheelDataSet;
		private UserProgressionData _UserProgression;

		private List<List<WheelSegmentData>> _NextSegments;
		private long _NextBaseValue;

		private bool _SegmentsSet;
        private IBonusWheelComponent _BonusWheelComponent;
        private bool _WheelStarted;

		public CreditWheelService()
		{
			UpdateService.RegisterUpdateableObject( this );
		}

		/// <summary>
		/// SetMediator must come first. The scene is created before the server requests, so the
		/// replies find a WheelScene to configure.
		/// </summary>
		public void Initialise()
		{
			CreateScene();
			
			UpdateTimer();
			_Mediator.GetService<IServer>().Economy.GetCreditWheelData( OnWheelDataReceived, true );
			_Mediator.GetService<IServer>().User.GetUserProgression( UpdateUserProgression, true );
		}

		public void CreateScene()
		{
			// Repeat calls return here, so the highlight listener is registered only once.
			if ( WheelScene != null )
			{
				return;
			}

            WheelScene = _Mediator.GetService<ICreditWheelScene>();
			WheelScene.WheelHighlight.RegisterListener(this);

			IGameUI gameUI = _Mediator.GetService<IGameUI>();
			_BonusWheelComponent = gameUI.Get<IBonusWheelComponent>();

			// On the first call this usually stops early, because no server data has arrived yet.
			ConfigureWheel();
		}

		private void OnWheelDataReceived( WheelData data )
		{
			_WheelData = data;
			_WheelDataSet = true;
			SetNextSegments();
			ConfigureWheel();
        }

		public void SetMediator( IMediator mediator )
		{
			_Mediator = mediator;
		}

		private void UpdateTimer()
		{
			_TimerDataReceived = false;
			_Mediator.GetService<IServer>().Economy.GetFreeCreditTimers( UpdateFreeCreditTimer, false );
        }

		public void UpdateUserProgression( UserProgressionData data )
		{
			_UserProgression = data;
			// GSWheelWaitingServer calls this during a spin, so the guard keeps the wheel from
			// being reconfigured while it turns.
			if ( _Animating )
			{
				return;
			}

			ConfigureWheel();
		}

		private void ConfigureWheel()
		{
			SetNextSegments();
			
            // This stays false until wheel data, progression and timer data have all arrived at
            // least once.
            if ( !_SegmentsSet )
			{
				return;
			}
			
			WheelScene.CreditWheel.SetData( _NextSegments );

			if ( _UserProgression == null )
			{
				return;
			}

			// During a run the bonus component is not updated here. OnWheelComplete refreshes it
			// at the end instead.
			if ( !_WheelStarted )
			{
				_BonusWheelComponent.SetWheelProgress(_UserProgression.FreeCreditWheelsClaimed, _CreditAvailable,_UserProgression.NextWheelSuper);
			}
			
			if(_CreditAvailable)
			{
				WheelScene.WheelHighlight.PlayAnimation(_UserProgression.NextWheelSuper);
			}
		}

		public void OnWheelCovered()
		{
			WheelScene.CreditWheel.SetActive(true);
			WheelScene.WheelHighlight.SetHighlightVisible(true,_UserProgression.NextWheelSuper);
		}

		private void SetNextSegments()
		{
			// If any of the three inputs is missing, the previous segments stay in place.
			if ( !_TimerDataReceived || _UserProgression == null || !_WheelDataSet )
			{
				return;
			}

            // When NextWheelSuper is true, both the super segments and SuperMultiplier (as the
            // base value) are used. Otherwise both standard values are used.
            _NextSegments = _UserProgression.NextWheelSuper ? _WheelData.SuperWheelSegments : _WheelData.StandardWheelSegments;
            _NextBaseValue = _UserProgression.NextWheelSuper ? _WheelData.SuperMultiplier : _WheelData.StandardMultiplier;
            
            _SegmentsSet = true;
		}
		public void UpdateFreeCreditTimer( FreeCreditTimerData data )
		{
			_NextFreeCreditAvailable = ConversionMethods.DateFromServer( data.NextAvailableDates[ FreeCreditType.WHEEL ] );
			// A time in the past means a wheel can be claimed. For example, next available 10:00
			// against an adjusted now of 10:01 gives −1 minute, which is below zero, so the wheel
			// is available.
			_CreditAvailable = _NextFreeCreditAvailable - ConversionMethods.AdjustedFromServer( DateTime.UtcNow ) < TimeSpan.Zero;
            _TimerDataReceived = true;
            
			if ( _Animating )
			{
				return;
			}
			
			ConfigureWheel();
        }

		public void StartWheel()
		{
			// Every refusal still goes through OnWheelComplete, so a caller's
			// OnCreditWheelComplete runs, and is cleared, even when no spin happens.
			if ( _Animating )
			{
			    OnWheelComplete();
				return;
			}
			
			if ( !_CreditAvailable )
			{
			    OnWheelComplete();
				return;
            }

			if ( !_TimerDataReceived || !_SegmentsSet )
			{
			    OnWheelComplete();
			    return;
			}

            IsComplete = false;
			_Animating = true;

            // Wheel data is fetched again before the model is built. OnWheelDataReceived
            // recomputes _NextSegments and _NextBaseValue, so the model gets the latest values.
            _Mediator.GetService<IServer>().Economy.GetCreditWheelData( data =>
            {
	    		_WheelStarted = true;
	    		
	            OnWheelDataReceived( data );

                CurrentModel = _Mediator.Create<ICreditWheelModel>();
                CurrentModel.SetData( _NextSegments, _NextBaseValue );
                
                // The run continues through GSWheelTransitionIn, GSWheelWaitingServer,
                // GSWheelWaitingSpin, GSWheelAnimatingWin and GSWheelTransitionOut. The last of
                // these calls OnWheelComplete.
                GameStateService.StartState( new States.GSWheelTransitionIn( _Mediator ) );
            }, true );
		}

		public void OnWheelComplete()
		{
            _WheelStarted = false;
            WheelScene.CreditWheel.SetActive(false);
			
			TimeSpan untilNextFreeCredit = _NextFreeCreditAvailable - ConversionMethods.AdjustedFromServer( DateTime.UtcNow );
            _BonusWheelComponent.SetTimeLeft( untilNextFreeCredit );

            _Animating = false;
            // This is only a reset. The next Update recomputes availability from
            // _NextFreeCreditAvailable, which the claim response has already updated through
            // UpdateFreeCreditTimer.
            _CreditAvailable = false;
            IsComplete = true;

            OnCreditWheelComplete?.Invoke(this);
            // The callback is cleared after it runs, so each StartWheel caller is notified once.
            OnCreditWheelComplete = null;
            
            _BonusWheelComponent.SetWheelProgress(_UserProgression.FreeCreditWheelsClaimed, _CreditAvailable,_UserProgression.NextWheelSuper);
		}

		public void Update( TimeSpan timeSinceUpdate )
		{
			// The previous value is kept so the highlight plays only on a change from unavailable
			// to available, not on every frame while a wheel stays available.
			bool currentValue = _CreditAvailable;

			TimeSpan untilNextFreeCredit = _NextFreeCreditAvailable - ConversionMethods.AdjustedFromServer( DateTime.UtcNow );
            _CreditAvailable = untilNextFreeCredit < TimeSpan.Zero;

            // Availability is tracked even before CreateScene has run, but the UI is touched only
            // once the scene exists.
            if ( WheelScene == null )
			{
				return;
			}

			_BonusWheelComponent.SetTimeLeft( untilNextFreeCredit );
			
            if ( !currentValue && _CreditAvailable )
			{
				WheelScene.WheelHighlight.PlayAnimation(_UserProgression.NextWheelSuper);
				_BonusWheelComponent.SetWheelProgress(_UserProgression.FreeCreditWheelsClaimed, _CreditAvailable,_UserProgression.NextWheelSuper);
			}
		}

		public bool CanUpdate()
		{
			// Update dereferences the bonus component and the progression, so it is only meant to
			// run after the data has arrived and outside a spin.
			return _TimerDataReceived && !_Animating && _SegmentsSet && _BonusWheelComponent != null;
		}
	}
}
