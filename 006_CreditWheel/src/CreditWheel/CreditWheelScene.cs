/*
 * Drives the credit wheel's on-screen presence: the constructor looks up the wheel, value boxes,
 * highlight, rotator, prompt, animators and music from the scene. Start toggles between two paths.
 * When the scene is off screen it animates in and starts the music; when it is on screen it
 * animates out and fades the music. Each path stores the method to run once an animator reports
 * completion. OnAnimationComplete runs that method, and it notifies the registered transition
 * listeners. SetMediator must be called before Start, because Start reaches the music service
 * through the mediator.
 */
using System;
using Core.Interfaces;
using Core.Common.Helper;
using Core.Interfaces.Core.Input;
using Core.Interfaces.Transitions;
using Core.Resources;
using Core.Interfaces.UI.Layout;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.Layout;
using Core.Interfaces.UI.CreditWheel;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Kraken.Core.Layout;
using Core.Interfaces.Transitions;
using Core.Resources;
using Core.Interfaces.Core.Input;
using Core.Interfaces.UI.CreditWheel;
using Core.Interfaces.UI.CreditWheel.Components;
using Core.Interfaces.UI.Layout;
using Core.Interfaces.UI.Popups.Animators;
using Core.Interfaces.UI.Popups.Listeners;

namespace CreditWheel
{
	public sealed class CreditWheelScene : Scene, ICreditWheelScene, IPopupAnimatorListener
	{
		private readonly IWheelTransitionAnimator _CreditWheelAnimator;
		private readonly IPopupAnimator _DisplayAnimator;
		private readonly IPopupAnimator _DismissAnimator;
		
		private readonly IPressHandler _PressHandler;

		private readonly Notifier<ITransitionListener> _Notifier = new Notifier<ITransitionListener>();

		private IMediator _Mediator;
		/// <summary>
		/// Set by Start and cleared only in OnAnimationComplete. While it is set, a Start call on
		/// an on-screen scene returns at once, so a dismiss cannot begin during another transition.
		/// </summary>
		private bool _Transitioning;

		/// <summary>
		/// Holds OnTransitionIn or OnTransitionOut, chosen by the last Start path. It is not
		/// cleared after it runs, so a later animator completion would run it again.
		/// </summary>
		private Action _OnTransitionComplete;

		private IMusicData _BackgroundMusic;

		public bool OnScreen { get; private set; }

		public ICreditWheel CreditWheel { get; }
		public IValueBox BonusBox { get; }
		public IValueBox MultiplierBox { get; }
		public ICreditWheelWinningsBox WinningsBox { get; }

		public IWheelRotater TouchRotator { get; }
		
		public IWheelHighlight WheelHighlight { get; }

		public IWheelPrompt WheelPrompt { get; }

		/// <summary>
		/// The wheel is fetched first because both the transition animator and the touch rotator
		/// receive it through SetWheel. The two popup animators are bound to the same scene object
		/// that the final scaling step resizes.
		/// </summary>
		public CreditWheelScene() : base( "CreditWheelScene", true, false )
		{
            CreditWheel = this.Get<ICreditWheel>( "CreditWheel" );
            _CreditWheelAnimator = this.Get<IWheelTransitionAnimator>();
            _CreditWheelAnimator.SetWheel( this.CreditWheel );
            
            _DisplayAnimator = this.Get<IPopupAnimator>( "WheelDisplayAnimator" );
            _DisplayAnimator.Initialise( _SceneDescriptorGameObjectReference );
            _DismissAnimator = this.Get<IPopupAnimator>( "WheelDismissAnimator" );
            _DismissAnimator.Initialise( _SceneDescriptorGameObjectReference );

            BonusBox = this.Get<IValueBox>( "CreditWheelBonus" );
            WinningsBox = this.Get<ICreditWheelWinningsBox>( "CreditWheelWinnings" );
            MultiplierBox = this.Get<IValueBox>( "CreditWheelMultiplier" );
            
            WheelHighlight = this.Get<IWheelHighlight>( "CreditWheelHighlight" );
            TouchRotator = this.Get<IWheelRotater>();
            TouchRotator.SetWheel(this.CreditWheel);

            WheelPrompt = this.Get<IWheelPrompt>();

            _PressHandler = this.Get<IPressHandler>();
			_BackgroundMusic = this.Get<IMusicData>( Music.CreditWheelBGM );

            ISceneScalar sceneScalar = this.Get<ISceneScalar>();
            sceneScalar.ApplyScale( _SceneDescriptorGameObjectReference );
		}

		public void SetMediator( IMediator mediator )
		{
			_Mediator = mediator;
            // The transition animator gets the same mediator, so both must be set before the first
            // Start.
            _CreditWheelAnimator.SetMediator(mediator);
		}

		public void Start()
		{
			// The first call shows the scene. OnScreen turns true here, before the animation ends,
			// so a repeat call during the show reaches the else branch and is stopped by the
			// _Transitioning guard.
			if ( !OnScreen )
			{
				OnScreen = true;
				_Transitioning = true;
				WheelHighlight.SetHighlightVisible(false,false);
				
				_CreditWheelAnimator.AnimateIn();

				_DisplayAnimator.RegisterListener( this );
				_OnTransitionComplete = OnTransitionIn;
				_DisplayAnimator.Start();
				
				_Mediator.GetService<IMusicService>().Play( _BackgroundMusic );
			}
			else
			{
				if ( _Transitioning )
				{
					return;
				}

                _Transitioning = true;
                
				// Spinning by touch is turned off before the wheel animates away.
				TouchRotator.SetEnabled( false );
				_CreditWheelAnimator.AnimateOut();

				// The display animator is stopped so that only the dismiss animator drives the
				// exit. That animator is the one this scene registers with below.
				_DisplayAnimator.Stop();

				_OnTransitionComplete = OnTransitionOut;
				_DismissAnimator.RegisterListener( this );
				_DismissAnimator.Start();
                
				// The music fades out over half a second rather than cutting off.
				_Mediator.GetService<IMusicService>().Stop( true, 0.5f );
            }
		}

		public void Skip()
		{
		}

		private void OnTransitionIn()
		{
			OnScreen = true;
			// This pairs with the RegisterListener call in Start, so each show registers the scene
			// with the display animator only once.
			_DisplayAnimator.DeregisterListener( this );
            _Notifier.Invoke<ITransitionListener>( s => s.OnTransitionComplete( this ) );
		}

		private void OnTransitionOut()
		{
			OnScreen = false;
			_DismissAnimator.DeregisterListener( this );
			// Input stays off after the exit, and nothing in this class turns it back on.
			_PressHandler.InputEnabled = false;
			
            _Notifier.Invoke<ITransitionListener>( s => s.OnTransitionComplete( this ) );
		}
        
        public void Reset()
        {
            CreditWheel.Reset();
        }

		public override void Update( TimeSpan timeSinceLastUpdate )
		{
		}

		/// <summary>
		/// This one callback serves both animators. The stored continuation decides whether the
		/// scene finishes entering or leaving.
		/// </summary>
		public void OnAnimationComplete()
		{
			_Transitioning = false;
			_OnTransitionComplete?.Invoke();
		}

		public void OnAnimationStart()
		{
		}
		
		public void RegisterListener( ITransitionListener listener )
		{
			_Notifier.Add( listener );
		}

		public void DeregisterListener( ITransitionListener listener )
		{
			_Notifier.Remove( listener );
		}
	}
}
