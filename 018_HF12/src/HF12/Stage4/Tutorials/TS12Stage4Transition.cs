/*
 * Tutorial version of the stage-three-to-four chase transition, marked UnSkippable. On entry it
 * sets the stage-three UI layout, shows the transition scene and starts the chase image
 * transition. While the screen is covered, the UI moves to the transition layout. When the cover
 * leaves, it sets the stage-four layout, resets the attempts bar to zero, swaps scene three for
 * scene four and turns on its scrolling sprites, cop car and van, with the accelerate button off.
 * Completion hides the transition scene and ends the state.
 */
using Core.Common.Attributes.Heist;
using Core.Common.Helper;
using Core.Interfaces.Core.Animations;
using Core.Interfaces.Heist.UI.Attempts;
using HeistCore;
using HeistCore.States;
using HF12.Scenes;
using HF12.Stage4.Interfaces;
using HF12.Stage4.Objects;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using OpenTK.Graphics;


namespace HF12.Stage4.Tutorials
{
    [UnSkippable]
    public class TS12Stage4Transition : TutorialState, IChaseImageTransitionListener
	{
		#region Members

		private HF12Scene3 _FromScene;
		private HF12Scene4 _ToScene;
		private HF12TransitionScene _TransScene;
		private IChaseImageTransition _ImageTransition;
		private HF12Model _Model;
        
		#endregion

		#region Properties


		#endregion

		public TS12Stage4Transition() : base("TS12Stage4Transition")
		{

		}

		protected override void OnEnter()
		{
			base.OnEnter();

			_TransScene = GetScene<HF12TransitionScene>();
			_FromScene = GetScene<HF12Scene3>();
			_ToScene = GetScene<HF12Scene4>();
			_Model = GetModel<HF12Model>();

			_ImageTransition = _TransScene.Get<IChaseImageTransition>();
            _ImageTransition.RegisterListener(this);

            HeistUI.SetConfiguration("HF12UIConfig-Stage3");
			_TransScene.Visible = true;
			_ImageTransition.Start();
		}

		protected override void OnExit()
		{
			base.OnExit();

            _ImageTransition.DeregisterListener(this);
			// OnExit sets the final scene visibility again, so scene four ends up shown and the
			// others hidden even if the cover callback never ran.
			_FromScene.Visible = false;
			_TransScene.Visible = false;
			_ToScene.Visible = true;
		}

		public void OnEnterScreenCover(IChaseImageTransition transition)
		{
			HeistUI.SetConfiguration("HF12UIConfig-Transition");
		}

		public void OnExitScreenCover(IChaseImageTransition transition)
		{
			HeistAnchor.SetResolutionOffset(-360f);
			HeistUI.SetConfiguration("HF12UIConfig-Stage4");
            var attemptsBar = GetUIComponent<IHFUIAttemptsBar>();
            // Stage four always starts from zero attempts here, before any ram has been counted.
            attemptsBar.SetAttempts(0, _Model.TotalRamsToAttempt);

			_FromScene.Visible = false;
			_ToScene.Visible = true;

			var scrollingSprites = _ToScene.GetAll<HF12ScrollingSprites>();

			foreach (var spr in scrollingSprites)
			{
				spr.SetActive(true);
			}
            
            var copCar = _ToScene.Get<ICopCar>();
            copCar.SetActive(true);

            var robberVan = _ToScene.Get<IRobberVan>();
            robberVan.SetActive(true);

            var button = _ToScene.Get<IAccelerateButton>();
            button.SetActive(false);
		}

		public void OnTransitionComplete(IChaseImageTransition transition)
		{
            _TransScene.Visible = false;
			EndState = true;
		}
	}
}
